namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Character overlay materials, in the order of GameConstant's SPECIALMATERIAL_SLOT values.
    /// </summary>
    public enum SpecialMaterialType
    {
        DeflectGlow,
        PowerGlow,
        GreenGlow,
        Darken,
    }
}
