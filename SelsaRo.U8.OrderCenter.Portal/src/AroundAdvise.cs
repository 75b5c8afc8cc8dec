/*
 * Two Spring.NET AOP advices. AroundAdvise passes each intercepted call straight through by
 * returning the result of Proceed. LoggingThrowsAdvice logs the exception at warn level after an
 * advised method throws, then shows its message in a message box.
 */
using System;
using AopAlliance.Intercept;
using System.Reflection;
using Spring.Aop;
using log4net;
using System.Windows.Forms;

namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// Summary description for AroundAdvise.
    /// </summary> 
    public class AroundAdvise : IMethodInterceptor
    {
        #region IMethodInterceptor Members

        public object Invoke(IMethodInvocation invocation)
        {           
            return invocation.Proceed(); 
        }

        #endregion
    }

    public class LoggingThrowsAdvice : IThrowsAdvice
    {
        private ILog logger;
        public LoggingThrowsAdvice()
        {
            // Inside the constructor, GetCurrentMethod returns the constructor itself, so the
            // logger is named after LoggingThrowsAdvice.
            Type type = MethodBase.GetCurrentMethod().DeclaringType; 
            logger = LogManager.GetLogger(type);
        }
        public void AfterThrowing(MethodInfo method, object[] args, object target, Exception ex)
        {
            logger.Warn(string.Format("异常的内容为: {0}", ex));
            // 将错误消息显示出来
            MessageBox.Show(ex.Message);
        }
    }
}
