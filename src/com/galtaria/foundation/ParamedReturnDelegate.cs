/*
 * Generic delegates whose first type argument is the return type, followed by zero to three
 * parameter types.
 */
namespace com.galtaria.foundation
{
    public delegate T ParamedReturnDelegate<T>();
    public delegate T ParamedReturnDelegate<T, T1>(T1 param1);
    public delegate T ParamedReturnDelegate<T, T1, T2>(T1 param1, T2 param2);
    public delegate T ParamedReturnDelegate<T, T1, T2, T3>(T1 param1, T2 param2, T3 param3);
}
