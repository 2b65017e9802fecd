/*
 * Extends the standard combo box with a lock that rejects selection changes, and paints its own
 * frame and drop-down button. The selection override keeps the last accepted index, and the lock
 * puts that index back. Item drawing runs only when DrawMode is set to an owner-draw mode. The
 * frame painting runs after every paint or print message, whatever the lock state.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace CustomComboBox
{
    public class myComboBox : ComboBox
    {
        //各種変数

        // ロック状態を示すかどうか
        private bool lockup = false;

        // 現在選ばれているアイテムの番号
        private int Myselectedindex = -1;

        public myComboBox()
            : base()
        {

        }

        //ロック状態を返すプロパティ。true、ロックされている状態
        public bool Lock
        {
            get { return this.lockup; }
            set { this.lockup = value; }
        }

        //コンボボックスの選択箇所が変わったら発生する
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // ロックされていれば元の場所を返し、そうでなければ選択肢の位置を更新
            if (!this.lockup)
            {
                this.Myselectedindex = this.SelectedIndex;
                // Base is called only here, so SelectedIndexChanged subscribers never hear of a
                // change the lock rejected. In the locked branch, assigning the stored index back
                // can raise this method again, which then assigns the same value.
                base.OnSelectedIndexChanged(e);
            }
            else
                this.SelectedIndex = this.Myselectedindex;
        }

        //Itemsのアイテムを描画するとき発生する
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // 有効なアイテムのときだけ描く
            if (e.Index >= 0)
            {
                // Item描画イベントのバックグラウンドを描く
                e.DrawBackground();

                //Itemsの内容
                string itemString = this.Items[e.Index].ToString();
                // e.ForeColor already reflects whether the row is selected, so a selected row gets
                // the contrasting text color.
                using (SolidBrush sb = new SolidBrush(e.ForeColor))
                {
                    // Drawing into e.Bounds keeps the text inside the row's rectangle.
                    e.Graphics.DrawString(itemString, e.Font, sb, e.Bounds);
                }
                // Item描画イベントの中で、フォーカスを表示するメソッド
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// ウインドウプロシージャ相当の処理
        /// </summary>
        /// <remarks>
        /// WM_PAINT, WM_PRINT, WM_PRINTCLIENT データを受信した時の処理を入れている。
        /// </remarks>
        /// <param name="m">ウィンドウメッセージ</param>
        protected override void WndProc(ref Message m)
        {
            // 呼び元（スーパークラス）のの呼び出し
            base.WndProc(ref m);
            // Base handling runs first, so the painting below lands on top of the default
            // rendering instead of being overwritten by it.
            const int WM_PAINT = 0xF;
            const int WM_PRINT = 0x317;
            const int WM_PRINTCLIENT = 0x318;
            switch (m.Msg)
            {
                // 描画処理
                case WM_PAINT:
                case WM_PRINT:
                case WM_PRINTCLIENT:
                    // グラフィックスリソースの生成
                    using (Graphics g = Graphics.FromHwnd(this.Handle))
                    using (Brush bb = new SolidBrush(this.BackColor))
                    using (Brush bii = new SolidBrush(Color.DarkGray))
                    using (Brush bfo = new SolidBrush(this.ForeColor))
                    using (Brush bsd = new SolidBrush(Color.WhiteSmoke))
                    using (Pen penDarkGrey = new Pen(bii, 1F))
                    using (Pen penBackColor = new Pen(bb, 1F))
                    using (Pen penBackColorWide = new Pen(bb, 5F))
                    using (Pen penFore = new Pen(SystemColors.ControlText, 1F))
                    {
                        // スクロールバーを描くための配列
                        Point[] point = new Point[5];
                        // 描画先
                        Rectangle rect;
                        // コンボボックスの背景
                        rect = new Rectangle(0, 0, this.ClientRectangle.Width - 18, this.ClientRectangle.Height - 1);
                        // The 5-pixel pen, drawn over everything left of the button strip, covers
                        // the default sunken border with the back color.
                        g.DrawRectangle(penBackColorWide, rect);
                        rect = new Rectangle(0, 0, this.ClientRectangle.Width - 1, this.ClientRectangle.Height - 1);
                        g.DrawRectangle(penBackColor, rect);

                        // スクロールバー部分の背景の矩形
                        rect = new Rectangle(this.ClientRectangle.Width - 18, 0, 18, this.ClientRectangle.Height);
                        // The button strip is the rightmost 18 pixels; with a 120-pixel-wide
                        // client it spans x 102 to 119.
                        g.FillRectangle(bsd, rect);

                        // スクロールバーの三角の輪郭（黒部分）
                        point[0].X = rect.X + 7;
                        point[0].Y = 8;
                        point[1].X = rect.X + 11;
                        point[1].Y = 8;
                        point[2].X = rect.X + 10;
                        point[2].Y = 9;
                        point[3].X = rect.X + 8;
                        point[3].Y = 9;
                        point[4].X = rect.X + 9;
                        point[4].Y = 10;
                        // The five points trace a small downward arrow at fixed heights 8 to 10,
                        // so it does not move with the control's height. In the 120-pixel example
                        // it spans x 109 to 113.
                        g.DrawPolygon(penFore, point);
                        // チェック部分のコンボボックスの立体的な輪郭描画
                        rect = new Rectangle(rect.X + 1, rect.Y + 1, rect.Width - 3, rect.Height - 3);

                        //灰色の矩形
                        g.DrawRectangle(penDarkGrey, rect);

                        //灰色のL型
                        g.DrawLine(penDarkGrey, rect.X + 1, rect.Y + 1, rect.X + 1, rect.Y + rect.Height - 1);
                        // Grey lines along the inner left and bottom edges of the inset rectangle
                        // give the button a raised look. With the example width, the inset
                        // rectangle starts at x 103 and is 15 pixels wide.
                        g.DrawLine(penDarkGrey, rect.X + 1, rect.Y + rect.Height - 1, rect.X + rect.Width - 1, rect.Y + rect.Height - 1);
                    }
                    break;
            }
        }
    }
}
