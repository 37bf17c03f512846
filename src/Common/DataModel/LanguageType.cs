namespace Omron.Common.DataModel
{
    /// <summary>
    /// The languages of the drive texts. Each name is also the text column of that language, and
    /// XmlHelper names the Ext file of each one.
    /// </summary>
    public enum LanguageType
    {
        NoTextLanguage,
        English,
        German,
        French,
        Spanish,
        Italian,
        Japanese,
        Korean,
        Russian,
        Turkish,
        ChineseSimplified,
        ChineseTraditional,

        /// <summary>
        /// The same language as ChineseSimplified, under another name.
        /// </summary>
        ChinesePRC = ChineseSimplified,

        /// <summary>
        /// The same language as ChineseTraditional, under another name.
        /// </summary>
        ChineseTaiwan = ChineseTraditional
    }
}
