/*
 * Runs one TradeOperatorBP operation that is chosen by name at run time. Reflection accepts only a
 * public parameterless method that returns string, and the name match is case-sensitive. Login
 * data comes from appSettings. ObjParam must be assigned before the invoke because the method
 * receives no arguments.
 */
using System;
using System.Configuration;
using System.Reflection;
using SelsaRo.U8.Framework.LoginContext;
using SelsaRo.U8.OrderCenter.BusinessProcess;

namespace BusinessProcessHost
{
    /// <summary>
    /// 宿主示例：按设置组装登录信息和参数，交给TradeOperatorBP，执行命令行指定的一个操作并打印返回结果
    /// <para>用法：BusinessProcessHost.exe 操作名 [autoid,autoid,...] [店铺ID]</para>
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("用法: BusinessProcessHost.exe 操作名(如 Confirm) [autoid,autoid,...] [店铺ID]");
                return 1;
            }
            MethodInfo method = typeof(TradeOperatorBP).GetMethod(args[0], Type.EmptyTypes);
            if (method == null || method.ReturnType != typeof(string))
            {
                Console.WriteLine("TradeOperatorBP没有无参数的操作: " + args[0]);
                return 1;
            }

            CalledContext context = new CalledContext();
            context.token = ConfigurationManager.AppSettings["UserToken"];
            context.TaskID = ConfigurationManager.AppSettings["TaskID"];

            ObjParam objParam = new ObjParam();
            objParam.LoginInfo = new LoginInfo(context);
            // RemoveEmptyEntries drops blank pieces, so "12,,34," yields two IDs. Without a second
            // argument the array is empty rather than null.
            objParam.AutoIDArray = args.Length > 1 ? args[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            if (args.Length > 2)
                objParam.ShopID = long.Parse(args[2]);

            TradeOperatorBP bp = new TradeOperatorBP();
            bp.ObjParam = objParam;
            try
            {
                Console.WriteLine(args[0] + ": " + method.Invoke(bp, null));
            }
            catch (TargetInvocationException ex)
            {
                // Reflection wraps an exception thrown by the operation, so its inner message is
                // printed, and the exit code still stays 0.
                Console.WriteLine(args[0] + ": " + ex.InnerException.Message);
            }
            return 0;
        }
    }
}
