namespace DORLELIO.Library.Settings
{
    /// <summary>
    /// Result is Success unless a code or an exception is given. CurrentVersion is read from
    /// SettingsBase on every access rather than stored.
    /// </summary>
    public class MigrationCheckResult
    {
        /// <summary>
        /// Gets or sets the exception, in case of an <see cref="Exception"/> is returned.
        /// </summary>
        public System.Exception? Exception { get; private set; }

        /// <summary>
        /// Gets or sets the <see cref="Enums.ResultCode"/>.
        /// </summary>
        public Enums.ResultCode Result { get; private set; }

        /// <summary>
        /// Gets the current running version.
        /// </summary>
        public Version CurrentVersion { get => SettingsBase.ApplicationVersion; }

        /// <summary>
        /// Gets or sets the migration source version.
        /// </summary>
        public Version? MigrationSourceVersion { get; internal set; }

        /// <summary>
        /// Gets or sets the current running version directory path.
        /// </summary>
        public string? CurrentPath { get; internal set; }

        /// <summary>
        /// Gets or sets the migration source version directory path.
        /// </summary>
        public string? MigrationSourcePath { get; internal set; }

        public MigrationCheckResult(string currentPath) : this(currentPath, Enums.ResultCode.Success)
        {
        }

        public MigrationCheckResult(string currentPath, Enums.ResultCode result)
        {
            Result = result;
            CurrentPath = currentPath;
        }

        /// <summary>
        /// Only this constructor sets Exception. The others leave it null even when they are given
        /// Error.
        /// </summary>
        public MigrationCheckResult(string currentPath, System.Exception exception) : this(currentPath, Enums.ResultCode.Error)
        {
            Exception = exception;
        }
    }
}
