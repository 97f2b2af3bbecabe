// Stand-in for Stan's Assets (SA.Common.Models): the result of a platform call, failed when it carries an error.
namespace SA.Common.Models
{
    public class Result
    {
        public readonly string Error;

        public Result(string error)
        {
            Error = error;
        }

        public bool IsSucceeded
        {
            get { return Error == null; }
        }
    }
}
