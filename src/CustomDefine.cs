/*
 * Works out which distribution channel and regional build the client is, and hands out
 * channel-specific settings, all by querying SettingReader.Instance. The detection predicates test
 * whether a named define is present. Channel runs them in a fixed priority order and returns the
 * first match, and PaymentWrapper and IsSpecialChannel are derived from that result. The getters
 * that read configuration values check IsReady first and fall back to defaults, while the define
 * predicates query SettingReader without that check. Several predicates return a constant false,
 * so their enum values never come out of Channel.
 */
using Funplus;
using Funplus.Abstract;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CustomDefine
{

    /// <summary>
    /// Define names tested through SettingReader.HasDefine. IOS_CN_REYUN and ANDROID_TENCENT_REYUN
    /// are used only in the group checks IsCNDefine and IsiOSCNReYun; the others also have a
    /// predicate of their own.
    /// </summary>
    struct ChannelConst
    {
        public const string IOS_CN_REYUN = "ww2_cn_reyun";
        public const string ANDROID_T2_T3 = "ww2_cn_google";

        public const string IOS_CN_ADJUST = "ww2_cn_apple";
        public const string IOS_JP = "ww2_global_jp";

        public const string ANDROID_OFFICIAL_REYUN = "ww2_cn_official";
        public const string ANDROID_TAPTAP_REYUN = "ww2_cn_taptap";
        public const string ANDROID_TENCENT_REYUN = "ww2_cn_tencent";
        public const string ANDROID_U8 = "ww2_cn_u8";

        public const string ANDROID_MJ1 = "ww2_global_mj";
        public const string ANDROID_FIREBASE = "ww2_cn_firebase";
        public const string ANDROID_AM = "ww2_cn_am";
    }


    /// <summary>
    /// 返回当前的Rum Tag
    /// 用来区分客户端请求哪个站点
    /// </summary>
    /// <returns></returns>
    public static string GetRUMTag()
    {
        // This default is used until settings are ready, or when no tag is configured; a
        // configured tag such as abc becomes abc.prod.
        string ret = "ww2.global.prod";

        if (SettingReader.Instance.IsReady
            && !String.IsNullOrEmpty(SettingReader.Instance.GetRumTag()))
            ret = SettingReader.Instance.GetRumTag() + ".prod";

        return ret;
    }

    public static string GetSeverChannel()
    {
        // Stays empty until settings are ready. On U8 builds the configured channel is replaced by
        // u8_ followed by the U8 wrapper's current channel.
        string serverChannel = string.Empty;
        if (SettingReader.Instance.IsReady)
        {
            serverChannel = SettingReader.Instance.GetServerChannel();
            if (CustomDefine.IsU8Define())
                serverChannel = "u8_" + U8Warpper.Instance.GetCurrChannel();
        }
        return serverChannel;
    }

    public static string[] GetAdjustInfo()
    {
        // An empty array comes back when settings are not ready, when the Adjust section is
        // missing or disabled, or when the configured list is empty; that last case also logs a
        // warning.
        List<string> res = new List<string>();
        if (SettingReader.Instance.IsReady 
            && SettingReader.Instance.Adjust != null 
            && SettingReader.Instance.Adjust.isEnable)
        {
            res = SettingReader.Instance.Adjust.GetNormal();

            if (res.Count == 0)
            {
                D.warn("adjust info is empty!!!!!") ;
            }
        }
       
        return res.ToArray();
    }

    /// <summary>
    /// Backing value for VNE; it starts as p and is changed here only through VNE's setter.
    /// </summary>
    static string _vne = "p";

    /// <summary>
    /// Channel yields only some of these values: IOS, IOSCN_REYUN, ALIPAY, WECHAT, GooglePlay and
    /// ANDROID_CN are never returned by it.
    /// </summary>
    public enum ChannelEnum
    {
        None = 0,

        // IOS分包
        IOS = 1,

        // 中国Adjust分包
        IOSCN_ADJUST = 2,

        // 中国ReYun分包
        IOSCN_REYUN = 3,
        IOSJP = 4,

        // China支付宝
        ALIPAY = 5,

        // China微信
        WECHAT = 6,

        // Google平台
        GooglePlay = 7,

        // 中国谷歌分包
        GooglePlay_T2T3 = 8,
        ANDROID_CN = 9,

        //amazon
        Amazon = 10,

        Onestore = 11,//韩国支付
        Samsung = 12,//韩国支付
        Mycard = 13,//台湾支付

        RUUC = 14,

        OFFICIAL = 15,
        TAPTAP = 16,

        SQWAN = 17,

        U8 = 18,

        MJ1 = 19,
        ANDROID_FIREBASE = 20,
        HERO = 21,
    }

    public static string GetVersionFlag()
    {
        return SettingReader.Instance.GetVersionFlag();
    }

    public static string GetIAPChannel()
    {
        // Editor runs get an empty channel. A player build whose settings are not ready gets the
        // marker string errorIAPChannel instead of a configured value.
        if (Application.isEditor)
            return string.Empty;
        string iapChannel = "errorIAPChannel";
        if (SettingReader.Instance.IsReady)
            iapChannel = SettingReader.Instance.GetIAPChannel();

        return iapChannel;
    }

    public static string GetSDKFlag()
    {
        // Outside the editor the environment-based suffix is computed and then overwritten, so
        // every player build gets an empty string.
        string res = string.Empty;
        if (Application.isEditor)
            return "editor";

        res = ".sandbox";

        if (Funplus.Internal.FunplusSettings.Environment != "sandbox")
        {
            res = ".pro";
        }

        //取消后缀了
        res = string.Empty;
        return res;
    }


    public static bool IsSpecialChannel()
    {
        // True when any predicate in Channel matches; each call reruns the whole chain.
        return Channel != ChannelEnum.None;
    }

    public static ChannelEnum Channel
    {
        get
        {

            // Order decides ties: the first true predicate wins, so a build carrying both the
            // taptap and the T2T3 define reports TAPTAP. Nothing is cached, so every read queries
            // SettingReader again.
            if (IsAmazonDefine())
                return ChannelEnum.Amazon;
            if (IsSamsungIapDefine())
                return ChannelEnum.Samsung;
            if (IsOnestoreDefine())
                return ChannelEnum.Onestore;
            if (IsMyCardDefine())
                return ChannelEnum.Mycard;
            if (IsRUUCDefine())
                return ChannelEnum.RUUC;
            if (IsSQWanPackage())
                return ChannelEnum.SQWAN;
            if (IsU8Define())
                return ChannelEnum.U8;
            if (IsOfficialDefine())
                return ChannelEnum.OFFICIAL;
            if (IsTapTapDefine())
                return ChannelEnum.TAPTAP;
            if (IsT2T3Define())
                return ChannelEnum.GooglePlay_T2T3;
            if (IsMJ1Define())
                return ChannelEnum.MJ1;
            if (IsFirebaseDefine())
                return ChannelEnum.ANDROID_FIREBASE;
            if (IsHeroDefine())
                return ChannelEnum.HERO;
            if (IsiOSCNAdjust())
                return ChannelEnum.IOSCN_ADJUST;
            if (IsiOSJPDefine())
                return ChannelEnum.IOSJP;

            return ChannelEnum.None;
        }
    }

    /// <summary>
    /// Returns false unconditionally, so Channel never reports HERO. The same holds for
    /// IsRUUCDefine, IsSamsungIapDefine, IsOnestoreDefine, IsMyCardDefine and IsSQWanPackage with
    /// their channels.
    /// </summary>
    public static bool IsHeroDefine()
    {
        bool ret = false;
        return ret;
    }

    public static bool IsFirebaseDefine()
    {
        bool ret = SettingReader.Instance.HasDefine(ChannelConst.ANDROID_FIREBASE);
        return ret;
    }

    public static bool IsMJ1Define()
    {
        bool ret = SettingReader.Instance.HasDefine(ChannelConst.ANDROID_MJ1);
        return ret;
    }

    public static bool IsT2T3Define()
    {
        bool ret = SettingReader.Instance.HasDefine(ChannelConst.ANDROID_T2_T3);
        return ret;
    }

    public static bool IsU8Define()
    {
        //中国官方U8直接走No SDK模式
        //因此有些sdk的接口实现需要在这边写死开关
        bool ret = SettingReader.Instance.HasDefine(ChannelConst.ANDROID_U8);

        return ret;
    }

    public static bool IsRUUCDefine()
    {
        bool ret = false;
        return ret;
    }

    public static bool IsTapTapDefine()
    {
        return SettingReader.Instance.HasDefine(ChannelConst.ANDROID_TAPTAP_REYUN);
    }

    public static bool IsAmazonDefine()
    {
        bool ret = false;
        ret = SettingReader.Instance.HasDefine(ChannelConst.ANDROID_AM);
        return ret;
    }

    /// <summary>
	/// This for samsung iap.
	/// </summary>
	/// <returns><c>true</c>, if samsung iap define was ised, <c>false</c> otherwise.</returns>
	public static bool IsSamsungIapDefine()
    {
        //三星的暂不做update
        bool ret = false;
        return ret;
    }

    /// <summary>
	/// This for onestore iap.
	/// </summary>
	/// <returns><c>true</c>, if onestore iap define was ised, <c>false</c> otherwise.</returns>
	public static bool IsOnestoreDefine()
    {
        //OneStore的暂不做update
        bool ret = false;
        return ret;
    }

    public static bool IsOfficialDefine()
    {
        return SettingReader.Instance.HasDefine(ChannelConst.ANDROID_OFFICIAL_REYUN);
    }

    /// <summary>
    /// This for mycard iap.
    /// </summary>
    /// <returns><c>true</c>, if mycard iap define was ised, <c>false</c> otherwise.</returns>
    public static bool IsMyCardDefine()
    {
        //台湾Mycard的暂不做update
        bool ret = false;
        return ret;
    }

    public static bool IsSQWanPackage()
    {
        bool ret = false;

        return ret;
    }

    /// <summary>
    /// IsProductionSDK, IsSandboxSDK and IsAccountUnbindUnLock all return false unconditionally.
    /// </summary>
    public static bool IsProductionSDK()
    {
        bool ret = false;
        return ret;
    }
    public static bool IsSandboxSDK()
    {
        bool ret = false;
        return ret;
    }

    public static bool IsAccountUnbindUnLock()
    {
        bool ret = false;
        return ret;

    }

    /// <summary>
	/// 中国版的CN
	/// </summary>
	/// <returns><c>true</c>, if c nd efine was ised, <c>false</c> otherwise.</returns>
	public static bool IsCNDefine()
    {
        // True for any of seven defines spanning iOS and Android China builds, including U8 and
        // Firebase, which IsiOSCNReYun does not cover.
        bool ret = false;

        if (!ret)
        {
            ret =
                SettingReader.Instance.HasDefine(ChannelConst.IOS_CN_ADJUST)
                || SettingReader.Instance.HasDefine(ChannelConst.IOS_CN_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_OFFICIAL_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_TAPTAP_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_TENCENT_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_U8)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_FIREBASE)
                ;
        }

        return ret;
    }

	public static bool IsiOSCNAdjust()
    {
        bool ret = false;
        if (!ret)
        {
            ret = SettingReader.Instance.HasDefine(ChannelConst.IOS_CN_ADJUST);
        }

        return ret;
    }

    public static bool IsiOSCNReYun()
    {
        bool ret = false;

        if (!ret)
        {
            // Despite the iOS name, the Android official, taptap and tencent defines also make
            // this true, while the iOS Adjust define does not.
            ret =
                SettingReader.Instance.HasDefine(ChannelConst.IOS_CN_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_OFFICIAL_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_TAPTAP_REYUN)
                || SettingReader.Instance.HasDefine(ChannelConst.ANDROID_TENCENT_REYUN);
        }

        return ret;
    }
    public static bool IsiOSJPDefine()
    {
        bool ret = false;

        if (!ret)
        {
            ret = SettingReader.Instance.HasDefine(ChannelConst.IOS_JP);
        }

        return ret;
    }

    public static bool IsReYunEnable()
    {
        bool ret = false;
        // Stays false while settings are not ready or the ReYun section is absent.
        if (SettingReader.Instance.IsReady
           && SettingReader.Instance.ReYun != null)
        {
            ret = SettingReader.Instance.ReYun.isEnable;
        }

        return ret;
    }

    public static string GetReYunAppToken()
    {
        // Only readiness and the section's presence are checked, so the token is returned even
        // when ReYun is disabled.
        if (SettingReader.Instance.IsReady
            && SettingReader.Instance.ReYun != null)
        {
            return SettingReader.Instance.ReYun.GetAppToken();
        }

        return string.Empty;
    }

    public static string VNE
    {
        get
        {
            return _vne;
        }
        set
        {
            _vne = value;
        }
    }

    public static BasePaymentWrapper PaymentWrapper
    {
        get
        {
            // Returns no wrapper (null) for builds without a special channel and for T2T3 and MJ1
            // builds, even though Channel reports a value for those two.
            if (Channel == ChannelEnum.None
                //NOTE: t2t3 支付走的是标准SDK
                || IsT2T3Define()
                || IsMJ1Define()//MJ1支付走SDK的支付方法
                )
            {
                return null;
            }
            // Channel is evaluated again here, rerunning the full predicate chain.
            switch (CustomDefine.Channel)
            {
                case ChannelEnum.Amazon:
                    return AmazonIapAndroid.Instance;
                case ChannelEnum.Samsung:
                    return SamsungIapAndroid.Instance;
                case ChannelEnum.Onestore:
                    return OneStorePayAndroid.Instance;
                case ChannelEnum.U8:
                    return U8IapAndroid.Instance;
                case ChannelEnum.HERO:
                    return HeroIapAndroid.Instance;
                default:
                    // Every other channel, for example OFFICIAL, TAPTAP, ANDROID_FIREBASE,
                    // IOSCN_ADJUST or IOSJP, falls through to WechatPayAndroid.
                    return WechatPayAndroid.Instance;
            }
        }
    }






}
