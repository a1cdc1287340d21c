/*
 * A state object whose Update takes any object and returns an int; GetState also returns an int.
 */
namespace com.talrerex.HurricaneXOL.GameLogic
{
    public interface IState
    {
        int Update( object obj);
        int GetState();
    }
}
