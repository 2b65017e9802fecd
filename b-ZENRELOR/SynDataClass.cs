/*
 * Three static tables keyed by the letters A, C, G and U; the indexer throws KeyNotFoundException
 * for any other key, lower case included.
 */
using System.Collections.Generic;

internal class SynData
{
    internal static Dictionary<string, int> BaseOffset = new Dictionary<string, int>
    {
        {"A",160},
        {"C",120},
        {"G",40},
        {"U",0}
    };
    /// <summary>
    /// Offsets rise by 40 from A, the reverse order of BaseOffset.
    /// </summary>
    internal static Dictionary<string, int> FluorescentOffset = new Dictionary<string, int>                           //螢光遊離ヌクレオチド
    {
        {"A",0},
        {"C",40},
        {"G",80},
        {"U",120}
    };
    internal static Dictionary<string, int> SequenceIndex = new Dictionary<string, int>                           //配列
    {
        {"A",0},
        {"C",1},
        {"G",2},
        {"U",3}
    };
}
