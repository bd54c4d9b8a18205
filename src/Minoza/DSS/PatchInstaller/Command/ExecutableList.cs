using System.Collections.Generic;

namespace Minoza.DSS.PatchInstaller.Command
{
    /// <summary>
    /// コマンドのリストを順に実行します。
    /// Execute stops at the first command that fails. Rollback reaches every command, last first;
    /// each one reverses only what it did.
    /// </summary>
    internal class ExecutableList : ICommand
    {
        private List<ICommand> _commands = new List<ICommand>();

        internal void Add(ICommand command)
        {
            _commands.Add(command);
        }

        public bool Execute()
        {
            foreach (var command in _commands)
            {
                if (!command.Execute())
                {
                    return false;
                }
            }
            return true;
        }

        public bool Commit()
        {
            bool result = true;
            foreach (var command in _commands)
            {
                result &= command.Commit();
            }
            return result;
        }

        public bool Rollback()
        {
            bool result = true;
            for (int i = _commands.Count - 1; i >= 0; i--)
            {
                result &= _commands[i].Rollback();
            }
            return result;
        }
    }
}
