/*
 * Holds fixed string values in one class, grouped by name prefix into file names for spec, user,
 * local, FB and rank data, plus a few key names. Every field is public, static and readonly, so
 * all callers share one value per name and no instance is needed.
 */
namespace DorteRia.LocalData
{
    public class DefineKey
    {
        /// <summary>
        /// Because these are static readonly rather than const, other assemblies read each value at
        /// run time instead of copying it in when they are compiled, so a changed string here is
        /// seen without rebuilding callers.
        /// </summary>
        public static readonly string FileName_DATA_VERSION_INFO = "ItRvIBwbKx";
        public static readonly string FileName_SPEC_OPTION = "iNArcPDLVX_";
        public static readonly string FileName_SPEC_GAME_MAP_M = "tNpPcqsHzL_";
        public static readonly string FileName_SPEC_GAME_ZONE = "FAfqFQyNEZ_";
        public static readonly string FileName_SPEC_HONEY_PRICE = "ggugRXLsJs_";
        public static readonly string FileName_SPEC_ITEM = "kvtZwgARem_";
        public static readonly string FileName_SPEC_DAILY_REWARD = "fSzCCaWwuI";
        /// <summary>
        /// Suffixes such as _new or a trailing underscore are part of the value itself, so code
        /// should reference the field rather than retype the text.
        /// </summary>
        public static readonly string FileName_SPEC_PET = "VIKamKUnpd_new";
        public static readonly string FileName_SPEC_PET_LEVEL = "aSxVTcaMVQ_new";
        public static readonly string FileName_SPEC_PACKAGE_PRICE = "xdwUIsipTU";
        public static readonly string FileName_SPEC_PACKAGE_ITEM_M = "riCqFXiLSb";
        public static readonly string FileName_SPEC_ITEM_PRICE_M = "REQjHLZgKE";

        public static readonly string FileName_USER_INFO = "mXRenTKgLy";
        public static readonly string FileName_USER_APP_FRIENDS = "GfncMDPVYH";
        public static readonly string FileName_USER_GAME = "WcZtSxQuxJ";
        public static readonly string FileName_USER_GAME_ZONE = "ABxwfjXJTs";
        public static readonly string FileName_USER_DAILY_REWARD = "cAffDuUWPP";
        public static readonly string FileName_USER_PET_FREE = "LCFGBIyAWw";
        public static readonly string FileName_USER_PACK_CHK = "KDLqSJwrkc";

        public static readonly string FileName_LOCAL_INFO = "BjdMitbIyI_new";
        public static readonly string FileName_LOCAL_PET = "hirBQTscDm_new";
        public static readonly string FileName_LOCAL_PET_USE_INDEX = "jdBtXvOMqn_new";
        public static readonly string FileName_LOCAL_PET_TUTORIAL_SHOWN = "VPrPENGRbY";

        public static readonly string FileName_FB_FRIENDS = "nJllFDRuMD";
        public static readonly string FileName_FB_PICTURES = "zgyoWVIWIR";
        public static readonly string FileName_FB_INVITABLE_FRIENDS = "WoWuCitVVX";

        public static readonly string FileName_GAME_RANK = "DmFFIeGIhC";

        /// <summary>
        /// The KeyName_ fields use the same kind of opaque letter strings as the file names above,
        /// and no two fields in the class share a value.
        /// </summary>
        public static readonly string KeyName_WAS_FIRE_BALL_POPUP_OPENED = "mYnjDfzghS";
        public static readonly string KeyName_UPDATE_NOTICE_VERSION = "kpSxiqRAhq";
        public static readonly string KeyName_NEED_UPDATE_NOTICE = "kzmqIbKsVC";
    }
}
