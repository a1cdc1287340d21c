namespace com.talrerex.HurricaneXOL.GameLogic
{
    //prior to move 
    //eg:Dazzle before move
    //eg2:change body to a statue(stun state)
    public enum BodyState
    {
        /// <summary>
        /// Body states take effect before movement, for example a stun turns the body into a
        /// statue.
        /// </summary>
        Normal,
        Guard,
        BlindGuard,
        StrongHold,
        KingKong,
        Shadow,
        Rest,
        Stun,
        BadlyStun,
        Freeze,
        CheerUp,
        SelfBlow,
		ReleaseAmbush,
        ChangeToSon,
        Die,
        WaitEnter,
        Enter,
        Stone,
        PerformRetreat,
        PerformGroupAction,
		Vanish,
        Rage
    }
}
