// 替身(stand-in)：Spring.NET 的 AOP 接口（Spring.Aop、AopAlliance.Intercept，不可得）。
// 只有本系统实现的接口；本系统不创建代理，接口无需行为。
namespace AopAlliance.Intercept
{
    /// <summary>
    /// 被拦截的一次方法调用
    /// </summary>
    public interface IMethodInvocation
    {
        /// <summary>
        /// 执行被拦截的方法，返回其结果
        /// </summary>
        object Proceed();
    }

    /// <summary>
    /// 环绕拦截器
    /// </summary>
    public interface IMethodInterceptor
    {
        object Invoke(IMethodInvocation invocation);
    }
}

namespace Spring.Aop
{
    /// <summary>
    /// 异常通知的标记接口：实现类按约定提供 AfterThrowing 方法
    /// </summary>
    public interface IThrowsAdvice
    {
    }
}
