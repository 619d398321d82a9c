/*
 * Fills the two land-class fields of a chosen simple feature class. The code field (地类编码) is
 * filled from the name field (地类名称), or the name field from the code field, using a lookup table
 * read from BRIDADOR_DATADICTIONARY. On load the form builds both directions of that lookup into
 * two hashtables. The browse button stores the layer path, and the OK button hands a worker thread
 * running go_Update to FormProgress. go_Update opens the layer, picks one hashtable by checkbox
 * and calls UpdateFld, which batches one row per feature and flushes it. m_bUpdateOk carries the
 * result from the worker back to the UI once the dialog closes.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Bridador.BaseGisOper;
using Bridador.BaseOper;
using MapGIS.GeoDataBase;
using MapGIS.GeoMap;
using MapGIS.GeoObjects.Att;
using MapGIS.UI.Controls;
using System;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Threading;
using System.Windows.Forms;

namespace Bridador.Survey
{
    public partial class FrmUpdateDlmcDlbm : DevExpress.XtraEditors.XtraForm
    {
        private string m_strSfclsName = "";         //需要赋值的图层名字，包括路径
        private SFeatureCls m_sfcls = null;         //需要赋值的图层
        private string dbName = "";           //gdb名字,地类名称用
        private Hashtable hasTb_Dlmc = null;  //key：地类编码 value：地类名称
        private Hashtable hasTb_Dlbm = null;  //key：地类名称 value：地类编码
        /// <summary>
        /// Marked volatile because the worker thread writes it and the UI thread reads it after
        /// ShowDialog returns. It is reset to false before each run, so any early return counts as
        /// failure.
        /// </summary>
        private volatile bool m_bUpdateOk = false;  //赋值是否成功

        public FrmUpdateDlmcDlbm()
        {
            InitializeComponent();
        }

        private void btnCancle_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void buttonEdit1_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            GDBOpenFileDialog fileDialog = new GDBOpenFileDialog();
            fileDialog.Filter = "简单要素类(sfcls)|sfcls";

            if (DialogResult.OK == fileDialog.ShowDialog())
            {
                //获取gdb名字
                m_strSfclsName = fileDialog.FileName;
                // Takes the segment after the server name (the fourth "/"-separated part) as the
                // gdb name. A path without that segment leaves the gdb name empty.
                string[] strParts = m_strSfclsName.Split( '/' );
                dbName = strParts.Length > 3 ? strParts[ 3 ] : "";
            }
            // This runs even when the dialog is cancelled, so the box keeps showing the previously
            // chosen path.
            buttonEdit1.Text = m_strSfclsName;
        }

        //窗口加载
        private void FrmUpdateDlmcDlbm_Load( object sender, EventArgs e )
        {
            // On failure both tables stay null. UpdateFld then rejects the null table, and every
            // later update reports failure.
            if( !GetDlmcDlbmHash( out hasTb_Dlmc, out hasTb_Dlbm ) )
            {
                XtraMessageBox.Show( "获取地类名称与地类编码对应关系失败！" );
            }
        }

        /// <summary>
        /// Builds both lookup directions from the BRIDADOR_DATADICTIONARY table: code to name and
        /// name to code. Returns false when there is no connection string or no table.
        /// </summary>
        private bool GetDlmcDlbmHash( out Hashtable hashTb_Dlmc, out Hashtable hashTb_Dlbm )
        {
            hashTb_Dlmc = null;//key：地类编码 value：地类名称
            hashTb_Dlbm = null;//key：地类名称 value：地类编码

            //获取连接字符串
            string str = BaseGlobalOper.bridadorGetCurConnectionStr( BaseGlobalOper.bridadorGetCurApplication() );
            // Without a connection string both out tables stay null.
            if ( string.IsNullOrWhiteSpace( str ) )
            {
                return false;
            }

            //获取数据字典
            CBaseDataDic m_Data2 = new CBaseDataDic( "BRIDADOR_DATADICTIONARY", str );
            OleDbDataAdapter m_Adapter2 = new OleDbDataAdapter();
            DataTable dt_Dlbm = m_Data2.GetDataTable( "1=1", ref m_Adapter2 );
            (m_Data2 as CBaseOleDb).Close();//释放

            if ( dt_Dlbm == null )
            {
                return false;
            }

            //赋值给对应关系
            int nRowCount = dt_Dlbm.Rows.Count;
            hashTb_Dlmc = new Hashtable();
            hashTb_Dlbm = new Hashtable();
            for ( int i = 0; i < nRowCount; i++ )
            {
                // Formatting through "{0}" turns DBNull cells into empty strings, so rows with a
                // missing code or name are skipped below.
                string strName = string.Format( "{0}", dt_Dlbm.Rows[ i ][ "代码名称" ] );
                string strTemp = string.Format( "{0}", dt_Dlbm.Rows[ i ][ "代码" ] );
                if ( string.IsNullOrEmpty( strTemp ) || string.IsNullOrEmpty( strName ) )
                {
                    continue;
                }
                // The first row wins for a repeated key. For rows (A, X) and (A, Y), code A maps
                // to X, while both X and Y map to A.
                if ( !hashTb_Dlmc.ContainsKey( strTemp ) )
                {
                    hashTb_Dlmc.Add( strTemp, strName );
                }
                if ( !hashTb_Dlbm.ContainsKey( strName ) )
                {
                    hashTb_Dlbm.Add( strName, strTemp );
                }
            }

            if ( hashTb_Dlbm == null || hashTb_Dlmc == null )
            {
                return false;
            }
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // At least one direction must be chosen. If both are checked, go_Update fills only the
            // code field.
            if ( !this.checkEditUpdateDLBM.Checked && !this.checkEditUpdateDLMC.Checked )
            {
                XtraMessageBox.Show( "请选择需要赋值的字段！" );
                return;
            }
            if ( string.IsNullOrEmpty( buttonEdit1.Text ) )
            {
                XtraMessageBox.Show( "请选择要赋值的图层！" );
                return;
            }

            // go_Update runs on this thread, which is passed to the progress dialog. The
            // result message appears once the dialog closes, according to the update result.
            m_bUpdateOk = false;
            // The thread is only created here and is passed to FormProgress along with the layer
            // path.
            Thread myThread = new Thread( new ParameterizedThreadStart(go_Update) );
            FormProgress porcess = new FormProgress( "地类名称编码升级", myThread, m_strSfclsName );
            // Set before ShowDialog so the status text is in place when the progress dialog opens.
            Environment.SetEnvironmentVariable( "ThreadStatus", "升级中，请稍后..." );
            porcess.ShowDialog();
            // Reached only after the progress dialog closes, so it reads whatever the worker
            // stored in m_bUpdateOk.
            XtraMessageBox.Show( m_bUpdateOk ? "赋值完成！" : "赋值失败！" );
        }

        private void go_Update( object arg )
        {
            //打开加载要赋值的图层
            m_sfcls = new SFeatureCls();
            // On an open failure m_bUpdateOk keeps the false set in btnOK_Click.
            if ( !m_sfcls.Open( m_strSfclsName ) )
            {
                DebugTool.yDebugStrTime( "打开需要赋值的图层失败" );
                return;
            }
            int nFlag;//判断是地类编码赋值还是地类名称赋值  0：按名称赋编码，1：按编码赋名称
            Hashtable hashHb;
            // The code box is checked first, so it takes priority when both boxes are ticked. Mode
            // 0 needs the name-to-code table; mode 1 needs the code-to-name table.
            if ( checkEditUpdateDLBM.Checked == true )
            {
                nFlag = 0;
                hashHb = hasTb_Dlbm;
            }
            else
            {
                nFlag = 1;
                hashHb = hasTb_Dlmc;
            }
            m_bUpdateOk = UpdateFld( m_sfcls, hashHb, nFlag );
        }

        /// <summary>
        /// 把判断需要修改哪个字段放在函数外面
        /// </summary>
        private bool UpdateFld( SFeatureCls sfcls, Hashtable hashTb, int nflag )
        {
            bool bRet = false;
            if ( sfcls == null || hashTb == null )
            {
                DebugTool.yDebugStrTime( "入口参数错误" );
                return bRet;
            }

            MapGIS.GeoObjects.Att.Fields fields = sfcls.Fields;
            if ( fields == null || fields.Count <= 0 )
            {
                return bRet;
            }
            // Both fields must exist in either mode, because every buffered row writes both of
            // them.
            int nIndexCoding = fields.IndexOf( "地类编码" );
            int nIndexName = fields.IndexOf( "地类名称" );
            if ( nIndexCoding < 0 || nIndexName < 0 )
            {
                DebugTool.yDebugStrTime( "缺少地类编码或地类名称字段" );
                return bRet;
            }

            QueryDef queryDef = new QueryDef();
            queryDef.CursorType = SetCursorType.Updatable;
            RecordSet recordSet = sfcls.Select( queryDef );
            // A layer with no records counts as a failure, and nothing is flushed.
            if ( recordSet == null || recordSet.Count <= 0 )
            {
                DebugTool.yDebugStrTime( "recordSet为空" );
                return bRet;
            }

            Record record = null;
            long lID = 0;
            object objstr = null;
            string strFinal = "";
            string template = "";
            // The order of these indexes fixes the order of the values in each row: slot 0 is the
            // code and slot 1 is the name.
            short[] nIdxArr = new short[ 2 ];
            nIdxArr[ 0 ] = (short)nIndexCoding;
            nIdxArr[ 1 ] = (short)nIndexName;
            MapGIS.GeoDataBase.UpdateBuffer pAttBuffer = sfcls.BatUpdateAtt(nIdxArr);

            // The loop stops as soon as MoveFirst or MoveNext returns false, or the cursor reaches
            // BOF or EOF.
            for ( bool bMove = recordSet.MoveFirst(); bMove && !recordSet.IsBOF && !recordSet.IsEOF; bMove = recordSet.MoveNext() )
            {
                record = recordSet.Att;
                lID = recordSet.CurrentID;
                // Records without attributes or with a non-positive id are skipped and left
                // unchanged.
                if ( record == null || lID <= 0 )
                {
                    continue;
                }

                // In both modes strFinal ends up as the code and template as the name. In mode 0
                // the name is read and its code looked up. In mode 1 the code is read and its name
                // looked up, so code A mapping to X gives the row (A, X).
                if ( 0 == nflag )
                {
                    //获取地类名称
                    template = record.GetFldToStr( nIndexName );
                    // A feature with an empty name, or a name missing from the table, is logged
                    // and skipped. It does not fail the whole run.
                    if ( string.IsNullOrEmpty( template ) )
                    {
                        DebugTool.yDebugStrTime( string.Format( "oid为 {0} 的图元地类名称为空，无法获取！", lID ) );
                        continue;
                    }
                    //按地类名称找到地类编码
                    if ( !hashTb.ContainsKey( template ) )
                    {
                        DebugTool.yDebugStrTime( string.Format( "未查找到 {0} 对应的地类编码！", template ) );
                        continue;
                    }
                    objstr = hashTb[ template ];
                    if ( objstr == null )
                    {
                        continue;
                    }
                    strFinal = objstr.ToString();
                }
                else if ( 1 == nflag )
                {
                    //获取地类编码
                    strFinal = record.GetFldToStr( nIndexCoding );
                    // A feature with an empty code, or a code missing from the table, is logged
                    // and skipped.
                    if ( string.IsNullOrEmpty( strFinal ) )
                    {
                        DebugTool.yDebugStrTime( string.Format( "oid为 {0} 的图元地类编码为空，无法获取！", lID ) );
                        continue;
                    }
                    //按地类编码找地类名称
                    if ( !hashTb.ContainsKey( strFinal ) )
                    {
                        DebugTool.yDebugStrTime( string.Format( "未查找到 {0} 对应的地类名称！", strFinal ) );
                        continue;
                    }
                    objstr = hashTb[ strFinal ];
                    if ( objstr == null )
                    {
                        continue;
                    }
                    template = objstr.ToString();
                }

                //更新
                object[] atts = new object[ 2 ];
                atts[ 0 ] = strFinal;
                atts[ 1 ] = template;
                // Rows are only buffered here. Nothing is written to the layer until FlushBuff.
                pAttBuffer.AddRow(lID, atts);
            }

            // The method's result is the flush result alone; skipped features do not affect it.
            bRet = pAttBuffer.FlushBuff();//更新属性缓存

            recordSet.Detach();
            recordSet.Dispose();
            pAttBuffer.Dispose();

            return bRet;
        }//end of UpdateFld

        private void checkEditUpdateDLMC_Click(object sender, EventArgs e)
        {
            // When this box reads unchecked, the other box is cleared as well.
            if ( this.checkEditUpdateDLMC.Checked == false )
            {
                this.checkEditUpdateDLBM.Checked = false;
            }
        }

        private void checkEditUpdateDLBM_Click(object sender, EventArgs e)
        {
            // Mirrors checkEditUpdateDLMC_Click: when this box reads unchecked, the other box is
            // cleared.
            if ( this.checkEditUpdateDLBM.Checked == false )
            {
                this.checkEditUpdateDLMC.Checked = false;
            }
        }
    }
}
