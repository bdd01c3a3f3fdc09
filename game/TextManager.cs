/*
 * Localizes texts, item words, fonts and images for the selected language, where language 0
 * returns the key or asset unchanged. Awake publishes the instance, starts three coroutines that
 * read tab-separated tables from the data folder into hashtables, and builds the image and font
 * tables from inspector arrays. Item titles and descriptions are assembled by ReArrangeItemWords,
 * which translates three words, picks word variants from marker characters and orders the words by
 * the per-language combination table.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LocalizedImage
{
    /// <summary>
    /// Variants of one image indexed by language; element 0 is the untranslated texture and also
    /// serves as the lookup key.
    /// </summary>
    public Texture[] images;
}

[Serializable]
public class TextManager : MonoBehaviour
{
    // Setup the static instance reference
    [NonSerialized]
    static TextManager self;

    // Define the unicode fonts
    public UnicodeFontClass[] unicodeFonts;

    // Define the images
    public LocalizedImage[] localizedImages;

    // The usual path
    public string hostPath = string.Empty;

    // The usual localization file
    public string localizationFile = "Localization.txt";

    // The usual itemwords file
    public string itemWordsFile = "ItemWords.txt";

    // The usual combination table file
    public string combinationTableFile = "CombinationTable.txt";

    // ************************************************************
    // ************************************************************

    int selected_language;

    /// <summary>
    /// texts and itemWords map a key to its translations, where index 0 holds language 1;
    /// itemTitleOrder and itemDescOrder map a language number to an ItemWordsOrder. These four stay
    /// null until their loading coroutines finish.
    /// </summary>
    Hashtable texts;
    Hashtable images;
    Hashtable unicodeHash;
    Hashtable itemWords;
    Hashtable itemTitleOrder;
    Hashtable itemDescOrder;

    // ************************************************************
    // ************************************************************

    public virtual void Awake()
    {
        self = this;

        // Overwrites any inspector value, so all three files are read from Application.dataPath.
        hostPath = "file://" + Application.dataPath + "/";
        // The three loads run concurrently and finish after Awake returns, while the image and
        // font tables below are ready immediately.
        StartCoroutine_Auto(LoadTexts());
        StartCoroutine_Auto(LoadItemWords());
        StartCoroutine_Auto(LoadCombinationTable());
        AddImagesToHash();
        AddFontsToHash();
    }

    // ***********************************
    // Images
    // ***********************************
    public virtual Texture Image(Texture texture)
    {
        if (selected_language == 0 || texture == null)
            return texture;

        // Returns the variant for the selected language, or the original texture when it is
        // unregistered or its array is too short; e.g. a three-element array with language 4 gives
        // the original.
        if (images.Contains(texture))
            return (selected_language >= ((Texture[])images[texture]).Length) ? texture : ((Texture[])images[texture])[selected_language];
        else
            return texture;
    }
    public virtual void AddImagesToHash()
    {
        images = new Hashtable();
        foreach (var locimage in localizedImages)
        {
            // Keyed by the first element; Hashtable.Add throws if two entries share that texture.
            images.Add(locimage.images[0], locimage.images);
        }
    }

    // ***********************************
    // Fonts
    // ***********************************
    public virtual void AddFontsToHash()
    {
        unicodeHash = new Hashtable();
        foreach (var uniFont in unicodeFonts)
        {
            // Keyed by the original font; a duplicate original makes Add throw.
            unicodeHash.Add(uniFont.original, uniFont);
        }
    }
    public virtual Font UnicodeFont(Font key)
    {
        if (selected_language == 0 || key == null)
        {
            return key;
        }

        if (unicodeHash.Contains(key))
        {
            // Language 3 takes the arabic font, every other non-zero language the unicode one.
            return ((selected_language == 3) ? ((UnicodeFontClass)unicodeHash[key]).arabic : ((UnicodeFontClass)unicodeHash[key]).unicode);
        }
        else
        {
            return key;
        }
    }

    // ***********************************
    // Texts
    // ***********************************
    public virtual IEnumerator LoadTexts()
    {
        var streamer = new WWW(hostPath + localizationFile);
        yield return streamer;

        // Lines are split on newline and columns on tab: column 0 is ignored, column 1 is the key
        // and columns 2 onward are translations.
        string[] allTexts = streamer.text.Split("\n"[0]);

        texts = new Hashtable();

        for (int i = 0; i < allTexts.Length; i++)
        {
            string[] allLangs = allTexts[i].Split("\t"[0]);

            // Lines with fewer than three columns or an empty key are skipped.
            if (allLangs.Length > 2 && allLangs[1].Length > 0)
            {
                // The translation array is shifted by two, so for the line x, HELLO, Hola, Bonjour
                // the key HELLO maps to [Hola, Bonjour] and language 2 reads Bonjour.
                var @out = new String[allLangs.Length - 2];
                for (int x = 2; x < allLangs.Length; x++)
                {
                    @out[x - 2] = allLangs[x];
                }

                // Keys are trimmed and the first occurrence wins; later duplicates are dropped
                // instead of making Add throw.
                if (!texts.ContainsKey(allLangs[1].Trim()))
                {
                    texts.Add(allLangs[1].Trim(), @out);
                }
            }
        }
    }
    public virtual IEnumerator LoadItemWords()
    {
        var streamer = new WWW(hostPath + itemWordsFile);
        yield return streamer;

        string[] allTexts = streamer.text.Split("\n"[0]);

        itemWords = new Hashtable();

        for (int i = 0; i < allTexts.Length; i++)
        {
            string[] allLangs = allTexts[i].Split("\t"[0]);

            if (allLangs.Length > 2 && allLangs[1].Length > 0)
            {
                var @out = new String[allLangs.Length - 2];
                for (int x = 2; x < allLangs.Length; x++)
                {
                    @out[x - 2] = allLangs[x];
                }

                // Same layout as LoadTexts, but keys are not trimmed, so ItemWord lookups must
                // match any surrounding spaces exactly.
                if (!itemWords.ContainsKey(allLangs[1]))
                {
                    itemWords.Add(allLangs[1], @out);
                }
            }
        }
    }

    public virtual IEnumerator LoadCombinationTable()
    {
        var streamer = new WWW(hostPath + combinationTableFile);
        yield return streamer;

        itemTitleOrder = new Hashtable();
        itemDescOrder = new Hashtable();

        string[] allTexts = streamer.text.Split("\n"[0]);
        // Row 1 holds title orders and row 2 description orders; column 0 is skipped and column i
        // is stored under language i - 1, so the file needs at least three lines and a description
        // row at least as long as the title row.
        string[] titles = allTexts[1].Split("\t"[0]);
        string[] descs = allTexts[2].Split("\t"[0]);

        for (int i = 1; i < titles.Length; i++)
        {
            itemTitleOrder.Add(i - 1, GetWordOrder(titles[i]));
            itemDescOrder.Add(i - 1, GetWordOrder(descs[i]));
        }
    }

    /// <summary>
    /// Turns a comma list such as Quality,Name,Type into an order array; a token matching none of
    /// the three keeps the array default, TYPE.
    /// </summary>
    ItemWordsOrder GetWordOrder(string sOrder)
    {
        string[] vals = sOrder.Split(","[0]);
        ItemWordsOrder wordOrder = new ItemWordsOrder();
        wordOrder.order = new eWordOrder[vals.Length];

        for (int i = 0; i < vals.Length; i++)
        {
            if (vals[i] == "Quality") wordOrder.order[i] = eWordOrder.QUALITY;
            else if (vals[i] == "Name") wordOrder.order[i] = eWordOrder.NAME;
            else if (vals[i] == "Type") wordOrder.order[i] = eWordOrder.TYPE;
        }

        return wordOrder;
    }

    /// <summary>
    /// Looks up the trimmed key and reads column selected_language - 1; for language 0, a null,
    /// empty or unknown key, the key comes back unchanged and untrimmed.
    /// </summary>
    public virtual string Text(string key)
    {
        if (selected_language == 0 || key == null || key.Length == 0)
            return key;

        if (texts.Contains(key.Trim()))
            return ((string[])texts[key.Trim()])[selected_language - 1];
        else
            return key;
    }

    /// <summary>
    /// Like Text, but the untrimmed key is looked up in the itemWords table.
    /// </summary>
    public virtual string ItemWord(string key)
    {
        if (selected_language == 0 || key == null || key.Length == 0) { return key; }

        if (itemWords.Contains(key))
            return ((string[])itemWords[key])[selected_language - 1];
        else return key;
    }
    /// <summary>
    /// Translated word with the marker characters *, @ and # stripped, for display without
    /// rearranging.
    /// </summary>
    public virtual string CleanItemWord(string key)
    {
        return ItemWord(key).Replace("*", string.Empty).Replace("@", string.Empty).Replace("#", string.Empty);
    }

    public virtual string ReArrangeItemTitle(string itemQuality, string itemName, string itemType)
    {
        return ReArrangeItemWords(itemTitleOrder, itemQuality, itemName, itemType);
    }

    public virtual string ReArrangeItemDesc(string itemQuality, string itemName, string itemType)
    {
        return ReArrangeItemWords(itemDescOrder, itemQuality, itemName, itemType);
    }

    /// <summary>
    /// Returns the slot-th part of words split on the delimiter's first character, falling back to
    /// part 0 when slot is past the end and to the whole string when no delimiter is present; e.g.
    /// a|b with slot 1 gives b, a/b with slot 2 gives a.
    /// </summary>
    private string GetWordSlot(string words, int slot, string delimiter)
    {
        string[] allWords = words.Split(delimiter[0]);
        return words.Contains(delimiter) ? ((slot < allWords.Length) ? allWords[slot] : allWords[0]) : words;
    }

    /// <summary>
    /// Marks in any of the three translated words steer all three: * picks the second |-separated
    /// alternative, @ the second /-form and # the third, with @ winning over # and no mark taking
    /// the first of each. The words are then joined in the order stored for the selected language,
    /// skipping empty ones.
    /// </summary>
    public virtual string ReArrangeItemWords(Hashtable wordOrders, string itemQuality, string itemName, string itemType)
    {
        var m = this;
        string returnVal = string.Empty;

        itemQuality = ItemWord(itemQuality);
        itemName = ItemWord(itemName);
        itemType = ItemWord(itemType);

        // Markers are detected before they are removed below, so a mark on the name also selects
        // the forms of quality and type.
        string buf = itemQuality + itemName + itemType;
        bool first = buf.Contains("*");
        bool second = buf.Contains("@");
        bool third = buf.Contains("#");

        // Remove Marks
        itemQuality = itemQuality.Replace("*", string.Empty).Replace("@", string.Empty).Replace("#", string.Empty);
        itemName = itemName.Replace("*", string.Empty).Replace("@", string.Empty).Replace("#", string.Empty);
        itemType = itemType.Replace("*", string.Empty).Replace("@", string.Empty).Replace("#", string.Empty);

        // Word Selection
        if (first)
        {
            itemQuality = m.GetWordSlot(itemQuality, 1, "|");
            itemName = m.GetWordSlot(itemName, 1, "|");
            itemType = m.GetWordSlot(itemType, 1, "|");
        }
        else
        {
            itemQuality = m.GetWordSlot(itemQuality, 0, "|");
            itemName = m.GetWordSlot(itemName, 0, "|");
            itemType = m.GetWordSlot(itemType, 0, "|");
        }

        if (second)
        {
            itemQuality = m.GetWordSlot(itemQuality, 1, "/");
            itemName = m.GetWordSlot(itemName, 1, "/");
            itemType = m.GetWordSlot(itemType, 1, "/");
        }
        else if (third)
        {
            itemQuality = m.GetWordSlot(itemQuality, 2, "/");
            itemName = m.GetWordSlot(itemName, 2, "/");
            itemType = m.GetWordSlot(itemType, 2, "/");
        }
        else
        {
            itemQuality = m.GetWordSlot(itemQuality, 0, "/");
            itemName = m.GetWordSlot(itemName, 0, "/");
            itemType = m.GetWordSlot(itemType, 0, "/");
        }

        // Looked up by language number, matching the i - 1 keys written by LoadCombinationTable.
        var tSetup = (ItemWordsOrder)wordOrders[selected_language];

        // E.g. with language 0 so words pass untranslated, order Quality,Name,Type, quality
        // Fine/Finer/Finest, name Blade# and an empty type: # selects Finest, the empty type is
        // skipped and the result is Finest Blade.
        for (int i = 0; i < tSetup.order.Length; i++)
        {
            if (tSetup.order[i] == eWordOrder.QUALITY && itemQuality.Length > 0) returnVal += itemQuality + " ";
            else if (tSetup.order[i] == eWordOrder.NAME && itemName.Length > 0) returnVal += itemName + " ";
            else if (tSetup.order[i] == eWordOrder.TYPE && itemType.Length > 0) returnVal += itemType + " ";
        }

        // Trim removes the space added after the last word.
        return returnVal.Trim();
    }

    // ***********************************
    // Language management
    // ***********************************
    public static TextManager Get() { return self; }
    /// <summary>
    /// Stored as given; Text and ItemWord read column lang - 1 and the combination tables are keyed
    /// by lang, while 0 makes those lookups pass the key through.
    /// </summary>
    public virtual void SetLanguage(int lang)
    {
        selected_language = lang;
    }
    public virtual int GetLanguage()
    {
        return selected_language;
    }

    // ************************************************************
    // Unicode Font Classes
    // ************************************************************
    [Serializable]
    public class UnicodeFontClass
    {
        /// <summary>
        /// original is the lookup key; unicode and arabic are the replacements chosen in
        /// UnicodeFont.
        /// </summary>
        public Font original;
        public Font unicode;
        public Font arabic;
    }

    // ************************************************************
    // Item Word Classes
    // ************************************************************
    [Serializable]
    public enum eWordOrder
    {
        /// <summary>
        /// TYPE is the first member, so it is the default for order entries GetWordOrder leaves
        /// unset.
        /// </summary>
        TYPE,
        NAME,
        QUALITY
    }

    [Serializable]
    public class ItemWordsOrder
    {
        public eWordOrder[] order;
    }
}
