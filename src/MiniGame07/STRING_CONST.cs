/// <summary>
/// 文字列定数
/// The clip names that the characters' AnimationManager2 lists carry (ClipName_).
/// </summary>
public static class STRING_CONST
{
    /// <summary>
    /// ミニゲーム07
    /// </summary>
    public static class MINIGAME07
    {
        /// <summary>
        /// プレイヤーのアニメーション名
        /// </summary>
        public static class PLAYER_ANIM
        {
            public const string IDLE = "IDLE";
            public const string DAMAGE = "DAMAGE";
            public const string DEFEND = "DEFEND";
            public const string GAME_END = "GAME_END";
        }

        /// <summary>
        /// 敵のアニメーション名
        /// </summary>
        public static class ENEMY_ANIM
        {
            public const string STAY = "STAY";
            public const string MOVE = "MOVE";
            public const string ATACK_WAIT = "ATACK_WAIT";
            public const string ATACK_WAITLOOP = "ATACK_WAITLOOP";
            public const string ATACK = "ATACK";
            public const string MANY_ATACK = "MANY_ATACK";
            public const string DAMAGE = "DAMAGE";
            public const string WIN = "WIN";
            public const string LOSE = "LOSE";
        }
    }
}
