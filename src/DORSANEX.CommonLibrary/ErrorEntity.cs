namespace DORSANEX.CommonLibrary
{
    /// <summary>One line of an error or warning list shown to the user.</summary>
    public class ErrorEntity
    {
        public string ECode { get; set; }
        public string ECode1 { get; set; }
        public string EName { get; set; }
        public string EDesc { get; set; }
    }
}
