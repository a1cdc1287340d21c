namespace com.galtaria.foundation.util
{
    /// <summary>
    /// PostCreation runs on each new object so callers can wire it up before use.
    /// </summary>
    public interface IFactory<T>
    {
        T Create();

        /// <summary>
        /// PostCreation callback needs the return value of Create as the param.
        /// </summary>
        ParamedDelegate<T> PostCreation
        {
            get;
            set;
        }
    }
}
