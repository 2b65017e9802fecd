/*
 * Declares a delegate taking one string and a struct pairing a position in millimetres with an int
 * array.
 */
namespace mivoTro
{
    #region テキスト設定
    //-----------------------------------
    // テキスト設定
    //-----------------------------------
    public delegate void SetText(string Text);
    #endregion

    #region センサー仕様すべて格納
    //--------------------------------
    // センサー仕様すべて格納
    //--------------------------------
    public struct sample_data
    {
        public double position;      // 素子中心位置[絶対単位: mm]
        public int[] measuresize;
    }
    #endregion
}
