// Stand-in for the publisher SDK's language list.
namespace Funplus
{
    public enum FunplusLanguage
    {
        English,
        SimplifiedChinese,
        TraditionalChinese,
        Arabic,
        Dutch,
        French,
        German,
        Indonesian,
        Italian,
        Japanese,
        Korean,
        Norwegian,
        Polish,
        Portuguese,
        Russian,
        Spanish,
        Swedish,
        Thai,
        Turkish
    }
}
