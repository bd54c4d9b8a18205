/*
 * Singleton handle for the Windows service named "RepositoryService". All its behaviour comes from
 * ProcServiceBase, which receives that name, and GetInstance returns the one instance created when
 * the class is first used.
 */
using System.ServiceProcess;

using Minoza.DSS.PatchInstaller.Common;
using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Utility;

namespace Minoza.DSS.PatchInstaller.DSSApp
{
    internal class ProcRepositoryService : ProcServiceBase
    {
        static readonly string serviceName = "RepositoryService";

        static ProcRepositoryService _singleInstance = new ProcRepositoryService();

        private ProcRepositoryService() : base(serviceName) { }

        internal static ProcRepositoryService GetInstance()
        {
            return _singleInstance;
        }
    }
}
