namespace com.talrerex.HurricaneXOL.GameLogic
{
    //1 NEVER CHANGE the sequence of these items
    //2 ALWAYS append the new class after bullet 
    //Since the hitenginedata savefiles relied heavily on the values of these items as
    //sequence number, change the sequence of these items casuses many hitenginedata files 
    //to be invalidate.
    /*
     * Regulations of adding new HitClass value:
     * 1 post fix of the string should be 3 letters
     * 2 each of these three letters shall be disctic.    
     */
    public enum HitClass
    {
        /// <summary>
        /// Saved hit data stores these as numbers, so never reorder; add new classes only at the
        /// end.
        /// </summary>
        None = 0,//also *None*_*None*_*None*

        Impact ,
        Lift,
        Knock,
        Slash,
        Crash,
        Stuck,
        Bullet,

        Spring,
        DownHit,
        Step,
        Palm,
        Explode,
        Grab        
    }    
}
