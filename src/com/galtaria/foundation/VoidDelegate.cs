/*
 * Declares a delegate type that takes no parameters and returns nothing.
 */
namespace com.galtaria.foundation
{
    public delegate void VoidDelegate();
}
