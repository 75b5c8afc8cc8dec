/*
 * Runs user plugin code for an entity after a message. It reads a semicolon-separated list of type
 * names from appSettings, and on each listed type it calls the public instance method named after
 * msgType that takes (DataSet, string). Types without such a method are skipped.
 */
using System;
using System.Configuration;
using System.Data;
using System.Reflection;

namespace SelsaRo.U8.OrderCenter.BusinessProcess
{
    /// <summary>
    /// 用户插件扩展服务
    /// <para>插件在配置appSettings的"UserPlugin.实体名"中登记，多个类型以分号分隔；</para>
    /// <para>调用插件类中与消息类型同名的公共方法(DataSet ds, string token)</para>
    /// </summary>
    public class PluginService
    {
        public void InvokeUserPluginExtend(string entity, APIMsgType msgType, DataSet ds, string token)
        {
            string plugins = ConfigurationManager.AppSettings["UserPlugin." + entity];
            if (string.IsNullOrEmpty(plugins))
                return;

            foreach (string typeName in plugins.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The second argument, true, makes GetType throw when a name can't be resolved,
                // and the plugins after it in the list don't run. Each call creates a new instance
                // through the parameterless constructor.
                Type type = Type.GetType(typeName.Trim(), true);
                MethodInfo method = type.GetMethod(msgType.ToString(), new Type[] { typeof(DataSet), typeof(string) });
                if (method == null)
                    continue;
                method.Invoke(Activator.CreateInstance(type), new object[] { ds, token });
            }
        }
    }
}
