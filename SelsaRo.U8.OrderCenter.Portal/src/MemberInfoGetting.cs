/*
 * Returns the name of the member read by a lambda, e.g. () => order.Name gives "Name".
 */
using System;
using System.Linq.Expressions;
namespace SelsaRo.U8.OrderCenter.Portal
{
    /// <summary>
    /// 属性反射
    /// </summary>
    public static class MemberInfoGetting
    {
        /// <summary>
        /// 获取属性名称
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="memberExpression"></param>
        /// <returns></returns>
        public static string GetMemberName<T>(Expression<Func<T>> memberExpression)
        {
            // A body that is not a member access, such as a method call, throws
            // InvalidCastException here. For () => a.B.C only the last member, "C", is returned.
            MemberExpression expressionBody = (MemberExpression)memberExpression.Body;
            return expressionBody.Member.Name;
        }
    }
}
