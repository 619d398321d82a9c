/*
 * Places one feature of a map layer at a given coordinate in three steps. First, a filter
 * expression is applied to the layer until exactly one object id remains. Second, a target point
 * is typed in or loaded from a text file. Third, the feature is moved there, or a MoveItemTool is
 * handed to the map for fine adjustment by hand. The write-only Oid property is the shared gate: a
 * positive id enables both move buttons, and any other value disables them. GetDotFormText parses
 * the coordinate fields for both locating and moving, and all map work goes through QSJXOperCls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using MapGIS.GISControl;
using MapGIS.GeoMap;
using MapGIS.GeoDataBase;
using MapGIS.GeoObjects.Geometry;

namespace Bridador.Survey
{
    public partial class Form_QSJXLT : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// A null layer leaves the layer box and m_strlyrName empty. The form is made topmost so it
        /// stays above the map while the user works there.
        /// </summary>
        public Form_QSJXLT(MapControl mapControl, MapLayer maplyr)
            : base()
        {
            InitializeComponent();
            m_mapControl = mapControl;
            m_mapLayer = maplyr;

            this.TopMost = true;
            if (m_mapLayer != null)
            {
                textEdit_lyer.Text = m_mapLayer.Name;
                m_strlyrName = m_mapLayer.Name;
            }

            comboBoxEdit1.SelectedIndex = 0;
            btn_GetCoord.Enabled = true;

            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;

            // Setting index 0 here is meant to trigger Cmb_InputMode_SelectedIndexChanged, so the
            // form opens in single-field mode.
            Cmb_InputMode.SelectedIndex = 0;

            // Both move buttons stay disabled until the Oid setter receives a positive id.
            btnMove.Enabled = false;
            btn_littleMove.Enabled = false;
            // One tool instance, which selects by object id, is created here and reused every time
            // fine adjustment starts.
            m_basTool = new MoveItemTool(m_mapControl, SelectDataType.SELECTBYOID);

        }

        private MapControl m_mapControl = null;
        private MapLayer m_mapLayer = null;
        string m_strlyrName = "";
        /// <summary>
        /// Setting this also rewrites the window title and turns the move buttons on or off. For
        /// example, with layer "L1" and id 7 the title becomes the base text followed by
        /// "-L1-图元OID:7", and both buttons are enabled; 0 or -1 restores the base title and
        /// disables them.
        /// </summary>
        public long Oid
        {
            set
            {
                m_Oid = value;
                if (m_Oid > 0)
                {
                    this.Text = string.Format("权属界线落图{0}-图元OID:{1}",
                        m_strlyrName == null ? "" : "-" + m_strlyrName, m_Oid);

                    btnMove.Enabled = true;
                    btn_littleMove.Enabled = true;
                    
                }
                else
                {
                    this.Text = string.Format("{0}{1}",
                       m_text,
                       m_strlyrName == null ? "" : "-" + m_strlyrName);
                    btnMove.Enabled = false;
                    btn_littleMove.Enabled = false;
                }
            }
        }
        /// <summary>
        /// -1 means no feature is selected yet; btnMove_Click passes this value straight to
        /// QSJXOperCls.MoveTo.
        /// </summary>
        long m_Oid = -1;
        MoveItemTool m_basTool = null;



        string m_text = "权属界线落图";
        /// <summary>
        /// A null argument is ignored, so the current layer stays in use. Otherwise the selection
        /// is reset through Oid so the buttons are disabled, and the map's focus highlight and
        /// flashing from the previous feature are cleared.
        /// </summary>
        public void resetLayer(MapLayer maplyr)
        {
            if (maplyr == null)
                return;

            m_mapLayer = maplyr;
            Oid = -1;

            if (m_mapLayer != null)
            {
                textEdit_lyer.Text = m_mapLayer.Name;
                m_strlyrName = m_mapLayer.Name;
                this.Text = string.Format("{0}{1}",
                       m_text,
                       m_strlyrName == null ? "" : "-" + m_strlyrName);
            }
            else
            {
                this.Text = m_text;
            }

            if (m_mapControl != null)
            {
                m_mapControl.ClearFocusData();
                m_mapControl.EndFlash();
            }
        }



        private void moveToolMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {

        }

        /// <summary>
        /// Computes the location from the map control's bounds minus the form's width, converted to
        /// screen coordinates, so the window opens along the map's top edge.
        /// </summary>
        private void Form_QSJXLT_Load(object sender, EventArgs e)
        {
            if (m_mapControl != null)
                this.Location = m_mapControl.PointToScreen(new Point(m_mapControl.Left +
                    m_mapControl.Width - this.Width,
                    m_mapControl.Top));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The selection is cleared before validating, so every early return below leaves the
            // move buttons disabled.
            Oid = -1;
           
            if (string.IsNullOrWhiteSpace(btEdit_Exp.Text))
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("请输入查询条件!");
                return;
            }
            if (m_mapLayer == null)
                return;

            // The filter must match exactly one feature: no match and more than one match each
            // show a message and keep Oid at -1.
            List<long> oids = QSJXOperCls.GetOidsByExp(m_mapLayer.GetData() as IVectorCls, btEdit_Exp.Text);
            if (oids == null || oids.Count == 0)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("没有符合条件的图元!");
                return;
            }
            if (oids.Count > 1)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("当前筛选结果图元个数大于1");
                return;
            }

            Oid = oids[0];

            // Centres the map on the chosen feature using the id just stored.
            QSJXOperCls.JumpTo(m_mapControl, m_mapLayer, m_Oid);
        }

        private void Cmb_InputMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mode 0 reads both values from txtHXZB, so the second field is hidden and emptied.
            // Mode 1 shows it again but keeps whatever is in the first field.
            if ( Cmb_InputMode.SelectedIndex == 0)
            {
                labelHXZB.Text = "坐标:";
                labelZXZB.Visible = false;
                txtZXZB.Visible = false;
                txtZXZB.Text = "";
            }
            else if (Cmb_InputMode.SelectedIndex == 1)
            {
                labelHXZB.Text = "横向坐标:";
                labelZXZB.Visible = true;

                txtZXZB.Visible = true;
            }
        }

        private void btn_Locat_Click(object sender, EventArgs e)
        {
            Dot dot = GetDotFormText();
            if (dot == null)
                return;

            QSJXOperCls.JumpTo(m_mapControl, dot);
        }

        /// <summary>
        /// Returns null after showing a message on any invalid input; callers only need the null
        /// check. In mode 0, "123.5;456" splits into two parts and yields Dot(123.5, 456), while
        /// "1;2;3" or "5" is rejected because the part count is not 2. Parsing uses the current
        /// culture's number format.
        /// </summary>
        private Dot GetDotFormText()
        {
            double hx_x = 0;
            double hx_y = 0;

            if (Cmb_InputMode.SelectedIndex == 0)
            {
                string strzb = txtHXZB.Text;
                if (string.IsNullOrWhiteSpace(strzb))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入坐标或者经纬度!");
                    return null;
                }
                strzb = strzb.Trim();
                char[] chsp = { ';' };
                string[] arrzb = strzb.Split(chsp);
                if (arrzb == null || arrzb.Length != 2)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入正确的坐标以;隔开");
                    return null;
                }

                if (string.IsNullOrWhiteSpace(arrzb[0]) || !double.TryParse(arrzb[0].Trim(), out hx_x))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入正确的横向坐标");
                    return null;
                }

                if (string.IsNullOrWhiteSpace(arrzb[1]) || !double.TryParse(arrzb[1].Trim(), out hx_y))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入正确的纵向坐标");
                    return null;
                }
            }
            else if (Cmb_InputMode.SelectedIndex == 1)
            {
                // In mode 1 each field is trimmed and parsed on its own, the first as x and the
                // second as y.
                string str_hx = txtHXZB.Text.Trim();//横向坐标 或 纬度
                string str_zx = txtZXZB.Text.Trim();//纵向坐标 或 经度
                if (string.IsNullOrWhiteSpace(str_hx) || !double.TryParse(str_hx, out hx_x))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入正确的横向坐标");
                    return null;
                }
                if (string.IsNullOrWhiteSpace(str_zx) || !double.TryParse(str_zx, out hx_y))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("请输入正确的纵向坐标");
                    return null;
                }
            }

            return new Dot(hx_x, hx_y);


        }

        /// <summary>
        /// Uses the same parsing as locating. This only runs while the button is enabled, which
        /// requires a positive m_Oid.
        /// </summary>
        private void btnMove_Click(object sender, EventArgs e)
        {
            Dot dot = GetDotFormText();
            if (dot == null)
                return;

            bool bsuc = QSJXOperCls.MoveTo(m_mapControl, m_mapLayer, m_Oid, dot);
            if (!bsuc)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("移动失败");
            }
        }

        private void btn_littleMove_Click(object sender, EventArgs e)
        {
            if (m_mapControl == null || m_basTool == null)
                return;

            // Makes the shared tool the map's active tool. The user then drags or uses the arrow
            // keys, left-clicks to confirm and right-clicks to finish, as the form's help label
            // describes.
            m_mapControl.SetBasTool(m_basTool);
        }

        private void Form_QSJXLT_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Only a MoveItemTool is removed, so closing the form leaves any other active map tool
            // in place.
            if(m_mapControl != null && m_mapControl.ActiveTool is MoveItemTool)
            {
                m_mapControl.SetBasTool(null);
            }
        }

        private void btEdit_Exp_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string strExp = btEdit_Exp.Text;
            if (m_mapLayer == null)
                return;

            // TopMost is dropped while the modal expression builder is open so that dialog is not
            // covered by this window, and it is restored afterwards.
            this.TopMost = false;
            // The builder starts from the current text; only an OK result replaces it with the new
            // expression.
            MapGIS.Desktop.UI.Controls.QueryExpressForm fm = new MapGIS.Desktop.UI.Controls.QueryExpressForm(m_mapLayer, strExp);
            fm.StartPosition = FormStartPosition.CenterScreen;
            DialogResult dr = fm.ShowDialog();
            if (dr == DialogResult.OK)
            {
                btEdit_Exp.Text = fm.SqlExpress;
            }
            this.TopMost = true;


        }

        /// <summary>
        /// Fills the coordinate fields from a .txt file that must contain exactly one
        /// comma-separated pair. For example, "500.1, 300.2" gives x 500.1 and y 300.2, written as
        /// "500.1;300.2" in mode 0 or into the two boxes in mode 1.
        /// </summary>
        private void btn_GetCoord_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Filter = "坐标文件|*.txt";
            
            openFileDialog1.Multiselect = false;
            string str_Filename = "";
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                str_Filename = openFileDialog1.FileName;

            }
            openFileDialog1.Dispose();

            // A cancelled dialog leaves the file name empty, and nothing is read.
            if (string.IsNullOrWhiteSpace(str_Filename))
                return;  //文件名为空

            System.IO.StreamReader sr = null;
            try
            {
                sr = new System.IO.StreamReader(str_Filename);

                string strValue = sr.ReadToEnd();
                // An empty or whitespace-only file is skipped without a message.
                if (string.IsNullOrWhiteSpace(strValue))
                {
                    sr.Close();
                    sr.Dispose();
                    return;
                }

                strValue = strValue.Trim();
                char[] chsp = { ',' };

                string[] sArray = strValue.Split(chsp);
                if (sArray == null || sArray.Length != 2)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("文件中的坐标不满足要求!");
                    sr.Close();
                    sr.Dispose();
                    return;
                }

                double dbl_x = 0d;
                double dbl_y = 0d;

                if (!(sArray[0] != null && double.TryParse(sArray[0].Trim(), out dbl_x) &&
                    sArray[1] != null && double.TryParse(sArray[1].Trim(), out dbl_y)))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show("文件中的坐标不满足要求!");
                    sr.Close();
                    sr.Dispose();
                    return;
                }

                if (Cmb_InputMode.SelectedIndex == 0)
                {
                    txtHXZB.Text = string.Format("{0};{1}", dbl_x, dbl_y);
                }
                else if (Cmb_InputMode.SelectedIndex == 1)
                {
                    txtHXZB.Text = dbl_x.ToString();
                    txtZXZB.Text = dbl_y.ToString();
                }

            }
            catch
            {
                DevExpress.XtraEditors.XtraMessageBox.Show("坐标读取错误!");
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }
        }
    }
}
