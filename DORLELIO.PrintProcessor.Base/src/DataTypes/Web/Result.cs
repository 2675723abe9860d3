namespace DORLELIO.PrintProcessor.Base.DataTypes.Web
{
    /// <summary>Reply of the web interface: 0 or an error number, and the data or a message.</summary>
    public class Result
    {
        public int Error { get; set; }

        public string Data { get; set; }
    }
}
