/*
 * Generic void delegate types that take one, two or three typed parameters.
 */
namespace com.galtaria.foundation
{
    public delegate void ParamedDelegate<T>(T param);
    public delegate void ParamedDelegate<T, T2>(T param, T2 param2);
    public delegate void ParamedDelegate<T, T2, T3>(T param, T2 param2, T3 param3);

}
