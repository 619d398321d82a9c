/*
 * Drives the yearly change workflow from the UI. NdChgeByStep runs four CompNdChge steps in order
 * on the calling thread and stops at the first failure with a message box. Each numbered public
 * method starts its same-named private worker on a new thread behind a FormProgress dialog. The
 * worker reports success by writing True or False into the process environment variable RtnValle,
 * which the public method reads after the dialog closes. Called in the order 1, 2, 3, 4, 5, 51,
 * 52, 53, 6, 7, these methods cover the twelve progress stages shown to the user. Because results
 * pass through process-wide variables, only one step should run at a time.
 */
using System;
using System.Threading;

using Bridador.BaseOper;
using DevExpress.XtraEditors;
using System.Windows.Forms;


namespace Bridador.Survey
{
    /// <summary>
    /// 作   用：年度变更API接口
    /// 功   能：供外部调用
    /// </summary>
    public class CompNdChgeApi
    {
        /// <summary>
        /// 年度变更一步生成
        /// </summary>
        /// <param name="dataCls"></param>
        /// <returns></returns>
        public static bool NdChgeByStep(ref DataCls dataCls)
        {

            //1 检查数据有效性
            if (dataCls == null)
                return false;

            //2 获取地类编码对应关系
            if (!CompNdChge.GetDlbmRelation(ref dataCls))
            {
                // Each step runs only if the previous one succeeded; the first failure shows its
                // own message and returns false, and nothing done by earlier steps is undone here.
                XtraMessageBox.Show("获取地类编码对应关系失败！");
                return false;
            }

            //3 添加年初年末字段
            if (!CompNdChge.AddNcNmData(dataCls))
            {
                XtraMessageBox.Show("添加年初年末数据！");
                return false;
            }

            //4  检查字段和数据有效性
            if (!CompNdChge.CheckDataAndFld(dataCls))
            {
                XtraMessageBox.Show("数据不规范！");
                return false;
            }

            //6生成增量
            if (!CompNdChge.CreateDataDs(ref dataCls))
            {
                // Passed by ref, like the relation step, so the callee can replace the caller's
                // DataCls instance itself.
                XtraMessageBox.Show("增量数据创建失败！");
                return false;
            }

            // Reached only when all four steps returned true.
            return true;

        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep1(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep1);
            // The method group binds to the private NdChgeByStep1(object) worker, because Thread
            // needs a delegate that takes one object argument. The result is reset to False first,
            // so a True left over from an earlier step cannot be read as success.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            // The worker casts its object argument back to DataCls and treats anything else as
            // failure.
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);
          
            // ThreadStatus is a second process-wide variable holding the status text; every
            // numbered step sets the same text.
            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            // ShowDialog blocks this thread until the form closes, so the result check below runs
            // only after the dialog ends.
            tp.ShowDialog();

            // The result is read only after ShowDialog returns. Only the text "false" counts as
            // failure; it is set before the worker starts, so a worker that ends without setting
            // its result counts as failure.
            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            // Success here means stages 1 and 2 of 12 both completed in the worker.
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep2(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep2);
            // Same reset, dialog and result flow as NdChgeByStep1, paired with the worker for
            // stage 3 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            // Compares without regard to case because bool.ToString writes True and False with a
            // capital letter.
            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            // GC.Collect is reached only on success; a failed step returns before it.
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep3(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep3);
            // Same flow as NdChgeByStep1, for stage 4 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep4(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep4);
            // Same flow as NdChgeByStep1, for stage 5 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep5(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep5);
            // Same flow as NdChgeByStep1; its worker covers two stages, 6 and 7 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep51(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep51);
            // Same flow as NdChgeByStep1, for stage 8 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep52(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep52);
            // Same flow as NdChgeByStep1, for stage 9 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep53(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep53);
            // Same flow as NdChgeByStep1, for stage 10 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep6(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep6);
            // Same flow as NdChgeByStep1, for stage 11 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep7(DataCls dataCls)
        {
            //开辟一个线程
            Thread thread = new Thread(NdChgeByStep7);
            // Same flow as NdChgeByStep1, for the last stage, 12 of 12.
            Environment.SetEnvironmentVariable("RtnValle", false.ToString());
            FormProgress tp = new FormProgress("生成流量对比表", thread, dataCls);

            Environment.SetEnvironmentVariable("ThreadStatus", "正在生成流量对比表...");
            tp.ShowDialog();

            if (string.Equals(Environment.GetEnvironmentVariable("RtnValle"), "false", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            //强制垃圾回收，否则操作文件会占用
            GC.Collect();
            return true;
        }
        /// <summary>
        /// 年度变更按步骤执行
        /// </summary>
        /// <returns></returns>
        public static bool NdChgeByStep8(DataCls dataCls)
        {
            // Unlike the other steps, this starts no thread and no dialog; it reports only whether
            // dataCls is non-null.
            if (dataCls == null)
                return false;
            return true;
        }
        #region 进程
        private static void NdChgeByStep1(object obj)
        {
            // Defaults to false, so a null or non-DataCls argument, or a failed first call,
            // reports failure.
            bool bl = false;

            #region 开始

            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //1 获取地类图斑历史层
                if (dataCls.bStep)
                {
                    // With bStep set, the tip carries the stage counter out of twelve; otherwise
                    // the same text appears without it.
                    FormProgress.SetTipInfo("进程(1/12)：获取地类图斑历史层");
                }
                else
                {
                    FormProgress.SetTipInfo("获取地类图斑历史层");
                }
                // The update layer is fetched only after the history layer call succeeds; bl then
                // holds the second call's result alone.
                if (CompNdChge.GetDltbHis(dataCls))
                {
                    //------------------------------------------------------
                    //2 获取地类图斑
                    if (dataCls.bStep)
                    {
                        FormProgress.SetTipInfo("进程(2/12)：获取地类图斑更新层");
                    }
                    else
                    {
                        FormProgress.SetTipInfo("获取地类图斑更新层");
                    }
                    bl = CompNdChge.GetDltbGx(dataCls);
                }
            }

            #endregion

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep2(object obj)
        {
            // Single-call worker: bl is exactly the result of GetDltbGxgc, or false when the
            // argument is not a DataCls.
            bool bl = false;

            #region 开始


            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //3 获取更新过程地类图斑
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(3/12)：获取地类图斑更新过程层");
                }
                else
                {
                    FormProgress.SetTipInfo("获取地类图斑更新过程层");
                }
                bl = CompNdChge.GetDltbGxgc(dataCls);
            }

            #endregion

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep3(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //4 加载线状物
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(4/12)：获取线物零物历史层");
                }
                else
                {
                    FormProgress.SetTipInfo("获取线物零物历史层");
                }
                // The result of GetXwLwHis is the only value written back for NdChgeByStep3.
                bl = CompNdChge.GetXwLwHis(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep4(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //11 调平地类图斑
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(5/12)：调平地类图斑");
                }
                else
                {
                    FormProgress.SetTipInfo("调平地类图斑");
                }
                // BridadorBalanceDltb's result becomes RtnValle for NdChgeByStep4.
                bl = CompNdChge.BridadorBalanceDltb(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep5(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //19 加载线状更新过程层
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(6/12)：获取线状地物更新过程层");
                }
                else
                {
                    FormProgress.SetTipInfo("获取线状地物更新过程层");
                }
                // Chains two calls like NdChgeByStep1: GetLxdwGxgc runs only when GetXzdwGxgc
                // succeeds, and with bStep set the tip moves from 6/12 to 7/12 between them. If
                // the first call returns false, bl stays false and the 7/12 tip never appears.
                if (CompNdChge.GetXzdwGxgc(dataCls))
                {
                    //20 加载零星地物
                    if (dataCls.bStep)
                    {
                        FormProgress.SetTipInfo("进程(7/12)：获取零星地物更新过程层");
                    }
                    else
                    {
                        FormProgress.SetTipInfo("获取零星地物更新过程层");
                    }
                    bl = CompNdChge.GetLxdwGxgc(dataCls);
                }
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep51(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //19 调平线状地物
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(8/12)：调平线状地物");
                }
                else
                {
                    FormProgress.SetTipInfo("调平线状地物");
                }
                // BridadorBalanceXzdw's result becomes RtnValle for NdChgeByStep51.
                bl = CompNdChge.BridadorBalanceXzdw(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep52(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //15 更新线状地物更新过程层属性
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(9/12)：更新线状地物属性");
                }
                else
                {
                    FormProgress.SetTipInfo("更新线状地物属性");
                }
                // UpdateXzdwGxgcEx's result becomes RtnValle for NdChgeByStep52.
                bl = CompNdChge.UpdateXzdwGxgcEx(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep53(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //17 重算地类图斑更新过程层面积
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(10/12)：重算地类图斑更新过程层面积");
                }
                else
                {
                    FormProgress.SetTipInfo("重算地类图斑更新过程层面积");

                }
                // BridadorRecalDltbGxgc's result becomes RtnValle for NdChgeByStep53.
                bl = CompNdChge.BridadorRecalDltbGxgc(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep6(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //18 计算流量
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(11/12)：计算流量");
                }
                else
                {
                    FormProgress.SetTipInfo("计算流量");
                }
                // BridadorComputeFlowChange's result becomes RtnValle for NdChgeByStep6.
                bl = CompNdChge.BridadorComputeFlowChange(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        private static void NdChgeByStep7(object obj)
        {
            bool bl = false;
            //取参数
            DataCls dataCls = obj as DataCls;
            if (dataCls != null)
            {
                //------------------------------------------------------
                //19 汇总表格
                if (dataCls.bStep)
                {
                    FormProgress.SetTipInfo("进程(12/12)：汇总表格");
                }
                else
                {
                    FormProgress.SetTipInfo("汇总表格");
                }
                // StatNdChangeTbl is the last stage; its result decides whether NdChgeByStep7
                // returns true and runs GC.Collect.
                bl = CompNdChge.StatNdChangeTbl(dataCls);
            }

            //返回参数
            Environment.SetEnvironmentVariable("RtnValle", bl.ToString());
        }

        #endregion
    }
}
