namespace com.talrerex.HurricaneXOL.Protocols
{
    /// <summary>
    /// Story is first and so the default value of an uninitialized mode field.
    /// </summary>
    public enum GameMode
    {
        /// <summary>
        /// 스토리 게임
        /// </summary>
        Story,

        /// <summary>
        /// StoryReplay replays story content, kept apart from a first story run.
        /// </summary>
        StoryReplay,

        /// <summary>
        /// 챌린지 모드
        /// </summary>
        Challenge,

        /// <summary>
        /// 멀티 플레이어의 협력모드
        /// </summary>
        CoopCampaign,

        /// <summary>
        /// 멀티 플레이어의 대결모드
        /// </summary>
        Vs,
    }
}
