using System.IO;

namespace Minoza.DSS.PatchInstaller.Command.Task
{
    /// <summary>
    /// Copies a file over the target, or deletes the target when there is no source. The target's
    /// content before the run is kept in a temp file: Rollback puts it back (or deletes a target
    /// that was not there), Commit drops it.
    /// </summary>
    internal class TaskCopyFile : ICommand
    {
        private string _source;
        private string _target;
        private string _saved;
        private bool _started = false;

        internal TaskCopyFile(string source, string target)
        {
            _source = source;
            _target = target;
        }

        public bool Execute()
        {
            try
            {
                if (File.Exists(_target))
                {
                    string saved = Path.GetTempFileName();
                    File.Copy(_target, saved, true);
                    _saved = saved;
                }
                _started = true;

                if (_source == null)
                {
                    File.Delete(_target);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_target));
                    File.Copy(_source, _target, true);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool Commit()
        {
            try
            {
                if (_saved != null)
                {
                    File.Delete(_saved);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public bool Rollback()
        {
            if (!_started) return true;

            try
            {
                if (_saved != null)
                {
                    File.Copy(_saved, _target, true);
                    File.Delete(_saved);
                }
                else if (File.Exists(_target))
                {
                    File.Delete(_target);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
