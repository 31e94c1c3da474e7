/*
 * Holds shared constants for the game: screen size, fade and viewport values, UI text offsets, BGM
 * volumes, sound keys, scene indices, store and share URLs and share text. It also defines the
 * direction and win/lose enums that other classes use as keys and results.
 */
using UnityEngine;
using UnityEngine.UI;
using GarroRen;
using SelraRia;

namespace Common
{
    public class CommonDefine
    {
        //ゲーム画面定義
        public const int cGAME_WINDOW_SIZE_X = 1080;
        /// <summary>
        /// Width 1080 and height 1920 give a 9:16 portrait layout.
        /// </summary>
        public const int cGAME_WINDOW_SIZE_Y = 1920;

        // ▼ゲーム画面フェード時間
        public const float cGAME_WINDOW_FADE_TIME = 0.5f;

        // ▼ゲーム画面のビューポートサイズ
        public const float cGAME_WINDOW_VIEW_LOW = -0.05f;
        /// <summary>
        /// Together with the low value, the viewport runs 0.05 past each edge, so it spans 1.1 of
        /// the screen instead of 1.0.
        /// </summary>
        public const float cGAME_WINDOW_VIEW_HIGH = 1.05f;

        // 時間制限位のオフセットX
        public const float cSUBMENU_TIMELIMIT_TEXT_POSITION_X = 105.0f;

        // アフターエネミーの文字オフセットX
        public const float cSUBMENU_AFTERENEMY_TEXT_POSITION_X = 90.0f;

        // ノックアウトした人数のオフセットX
        public const float cSUBMENU_KNOCKOUTENEMY_TEXT_POSITION_X = 32.0f;

        // サブメニューのアウトまでのEnemy数 Col_の文字オフセットX
        public const float cSUBMENU_CUT_TEXT_POSITION_X = 80.0f;

        /// <summary>
        /// The enum values do not follow player spawn order. LEFT is 0, RIGHT is 1 and CENTER is 2,
        /// while PlayerManager gives spawn index 1 to CENTER, so a value here is not a player
        /// index.
        /// </summary>
        public enum eDIR
        {
            LEFT = 0,
            RIGHT,
            CENTER,
            /// <summary>
            /// NONE is -1, which keeps it apart from the three real directions. PlayerManager uses
            /// it for a player whose index has no direction.
            /// </summary>
            NONE = -1
        }

        public enum eWIN_LOSE
        {
            WIN = 0,
            LOSE,
            NONE = -1
        }

        //BGM音量定義
        public const float cBGM_MAIN_VOLUME = 0.6f;
        public const float cBGM_GAME_VOLUME = 0.4f;
        /// <summary>
        /// Three volume levels are kept apart so the menu BGM, the game BGM and a faded level can
        /// each be chosen.
        /// </summary>
        public const float cBGM_FADE_VOLUME = 0.3f;

        //CSVからサウンド名を取得 
        public const string cBGM_GAME = "game_bgm";
        public const string cBGM_MENU = "common_bgm";
        /// <summary>
        /// Each of these strings is a key that is looked up in the sound list. It is not a file
        /// path, so it must match an entry there exactly.
        /// </summary>
        public const string cSE_NAME_BUTTLE_WIN = "dodon";
        public const string cSE_NAME_BUTTLE_LOSE = "beben";
        public const string cSE_NAME_OK_BUTTON = "ok_button";
        public const string cSE_NAME_CANCEL_BUTTON = "cancel_button";
        public const string cSE_NAME_COUNTDOWN = "321go_se";
        public const string cSE_NAME_ANDON_DAMAGE = "andon_se";
        public const string cSE_NAME_DOOR_DAMAGE = "fusuma_hit_se";
        public const string cSE_NAME_PLAYER_DAMAGE = "miss_se";
        public const string cSE_NAME_MAKIBISHI_FALL = "makibisi_se";
        public const string cSE_NAME_DOOR_OPEN = "fusuma_open_se";
        public const string cSE_NAME_JUMP = "jump_se";

        //シーンのインデックス
        public const int cMAINTITLE_SCENEINDEX = 0;
        /// <summary>
        /// These are scene build indices, so they depend on the order of scenes in the build list.
        /// </summary>
        public const int cGAME_SCENEINDEX = 1;

        // 広告URL
        public const string cAD_IMAGE_URL = "https://www.company.example/appdoc/minigame/banner_bg.png";
        public const string cADBUTTON_IMAGE_URL = "https://www.company.example/appdoc/minigame/banner_bt.png";
        public const string cAD_LINK_URL = "https://www.portal.example/?ref=app_minigame";


        // 公式WEBサイトURL
        public const string cTOKEN_WEBSITE_URL
            = "https://www.portal.example/?ref=app_minigame";

        // ストア、評価サイトのURL
        public const string cANDROID_WEBSITE_URL
            = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
        public const string cIOS_WEBSITE_URL
            = "https://itunes.apple.com/jp/app/idYOUR_APP_ID";

        public const string cANDROID_STORE_URL
            = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME";
        /// <summary>
        /// This differs from the iOS website URL only by the write-review action, which opens the
        /// review form.
        /// </summary>
        public const string cIOS_STORE_URL
            = "https://itunes.apple.com/jp/app/idYOUR_APP_ID?action=write-review";

        // シェア時に使用されるテキスト
        public const string cSNS_TEXT
            = "タップで回避！\n障害物をかわしながら殿中を駆け抜けよう！\n";
    }
}
