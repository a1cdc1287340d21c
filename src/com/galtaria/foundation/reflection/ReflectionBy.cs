/*
 * Two choices, FIELD at 0 and PROPERTY at 1.
 */
namespace com.galtaria.foundation.reflection
{
    public enum ReflectionBy
    {
        FIELD,
        PROPERTY
    }
}
