/*
 * Per-player input queries on int key codes: GetKeyPressed, GetKeyPressing and their combination,
 * plus combo and chain queries that each take two threshold flags. Tag-filtered variants, Clear,
 * and a call that writes both trigger values into two ref floats complete the contract.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Content;

namespace com.talrerex.HurricaneXOL.Engine
{
    public interface IGameInput
    {
        VirtualPadState GetPadState();
        void Clear();

        bool GetKeyPressed( int key );
        bool GetKeyPressing( int key );
        bool GetKeyPressedOrPressing(int key);
        VirtualPadKeyState GetKeyState( int key );

        bool GetComboPressed(int key, bool threshold, bool starterThreshold);
        VirtualPadKeyState GetComboState(int key, bool threshold, bool starterThreshold);

        bool GetChainPressed(int key, bool threshold, bool starterThreshold);
        VirtualPadKeyState GetChainState(int key, bool threshold, bool starterThreshold);

        bool GetKeyPressed(int key, int tag);
        bool GetKeyPressing(int key, int tag);

        void GetTriggerState( ref float left, ref float right );
    }
}
