using Minoza.DSS.PatchInstaller.Data;
using Minoza.DSS.PatchInstaller.Command.Conditions;

namespace Minoza.DSS.PatchInstaller.Command.Task
{
    /// <summary>
    /// Registers a COM server with regsvr32 and unregisters it on rollback, but only if this
    /// task actually registered it.
    /// </summary>
    internal class TaskRegisterCOM : ICommand
    {
        private PatchFileInfo _target;
        private ICondition _condition;
        private bool _done = false;

        internal TaskRegisterCOM(PatchFileInfo target, ICondition condition = null)
        {
            _target = target;
            _condition = condition;
        }

        /// <summary>
        /// Returns true when the condition fails or the file does not exist, because there is
        /// nothing to do.
        /// </summary>
        public bool Execute()
        {
            bool result = true;

            if ((_condition == null || _condition.Check()) && _target.Exists())
            {
                result = TaskUnregisterCOM.RunRegSvr32(string.Format("/s \"{0}\"", _target.FullPath));
                _done = result;
            }

            return result;
        }

        public bool Commit()
        {
            return true;
        }

        /// <summary>
        /// Reverses only a successful Execute.
        /// </summary>
        public bool Rollback()
        {
            if (_done)
            {
                // ロールバック時はCOM登録を解除する
                return new TaskUnregisterCOM(_target, _condition).Execute();
            }

            return true;
        }
    }
}
