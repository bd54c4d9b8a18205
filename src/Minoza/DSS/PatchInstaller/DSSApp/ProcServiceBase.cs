/*
 * Treats a Windows service as a process that can be checked, stopped and started. Each call goes
 * through Control, which opens its own controller for the service name, runs one action, disposes
 * the controller and logs any exception.
 */
using System;
using System.ServiceProcess;

using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    /// <summary>
    /// Windowsサービスの停止と再開を行います。
    /// Any exception, such as a missing service or a platform without a service manager, gives false.
    /// </summary>
    internal abstract class ProcServiceBase : IProcessHandler
    {
        private string _serviceName;

        protected ProcServiceBase(string serviceName)
        {
            _serviceName = serviceName;
        }

        public bool ExistsProcess()
        {
            // A service that is stopped, paused or pending counts as not running.
            return Control(sc => sc.Status == ServiceControllerStatus.Running);
        }

        public bool AutoExit()
        {
            return Control(sc =>
            {
                sc.Stop();
                // Waits with no time limit, so this blocks until the service reports Stopped.
                sc.WaitForStatus(ServiceControllerStatus.Stopped);
                return true;
            });
        }

        public bool AutoStartup()
        {
            return Control(sc =>
            {
                // Starting a service that is already running throws, and Control turns that into
                // false.
                sc.Start();
                sc.WaitForStatus(ServiceControllerStatus.Running);
                return true;
            });
        }

        private bool Control(Func<ServiceController, bool> action)
        {
            try
            {
                using (var sc = new ServiceController(_serviceName))
                {
                    return action(sc);
                }
            }
            catch (System.Exception ex)
            {
                LogHelper.outErrorLog(ex, "Service " + _serviceName + " could not be handled.");
                return false;
            }
        }
    }
}
