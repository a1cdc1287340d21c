namespace Engine
{
    /// <summary>
    /// A one-argument function, as the engine's hooks and resource callbacks take it.
    /// </summary>
    public delegate TResult Func1<T, TResult>(T arg);
}
