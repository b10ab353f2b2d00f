// Stand-in for Stan's Assets' shared parts (SA.Common.Pattern.Singleton<T>, SA.Common.Models.Result
// and Error), used by the sign-in, permission and ad stand-ins beside this file.
namespace SA.Common.Pattern
{
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        static T instance;

        public static T Instance => instance ?? (instance = new T());
    }
}

namespace SA.Common.Models
{
    public class Error
    {
        public int Code { get; private set; }
        public string Message { get; private set; }

        public Error(int code, string message) { Code = code; Message = message; }
    }

    public class Result
    {
        public Error Error { get; protected set; }

        public Result() { }
        public Result(Error error) { Error = error; }

        public bool IsSucceeded => Error == null;
        public bool IsFailed => Error != null;
    }
}
