/*
 * Runs one HTTP service call per group of order ids on the .NET thread pool and blocks the caller
 * until all of them have finished. It then raises EventThreadPoolEndResult with the collected
 * message and any inserted ids. InitStartThreadPool stores the inputs and sets the worker count.
 * Each Go call decrements that count under workerLocker and pulses, while StartThreadPool waits on
 * the same lock. All workers share one CommonActionHttp instance, which gathers their results.
 */
namespace SelsaRo.U8.OrderCenter.Portal.CommonMethod
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using SelsaRo.U8.OrderCenter.WS;

    /// <summary>
    /// 线程池调用方法
    /// </summary>
    class ThreadPoolInvoke
    {
        object workerLocker = new object();
        /// <summary>
        /// Count of outstanding workers; it is overwritten with the group count before any work is
        /// queued.
        /// </summary>
        int runningWorkers = 100;
        public delegate void ThreadPoolEndResult(string msg, bool isFreshen, Dictionary<string, object> reservDic);
        /// <summary>
        /// 线程池执行完后调用的方法
        /// </summary>
        public event ThreadPoolEndResult EventThreadPoolEndResult;

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="groupDic">K:作业ID V:K,订单号ID V:附加参数[用于反写订单号批次号]</param>
        /// <param name="reserveDic">[isversion:是否加入版本号]</param>
        public void InitStartThreadPool(ServiceIdEnum action, Dictionary<string, Dictionary<string, string>> groupDic, Dictionary<string, object> reserveDic)
        {
            _commonAction = new CommonActionHttp();
            _groupDic = new Dictionary<string, Dictionary<string, string>>();
            _reserveDic = new Dictionary<string, object>();
            _reserveDic = reserveDic;
            _groupDic = groupDic;
            _action = action;
            // The group keys must be the strings 1 to N, because Go looks each group up by its
            // queued number; for example, three groups need the keys 1, 2 and 3.
            runningWorkers = groupDic.Keys.Count;
            StartThreadPool();
        }
        Dictionary<string, Dictionary<string, string>> _groupDic;
        ServiceIdEnum _action;
        Dictionary<string, object> _reserveDic;
        private CommonActionHttp _commonAction;
        private void StartThreadPool()
        {
            // 设置线程池中的最大线程数量为25
            ThreadPool.SetMaxThreads(25, 25);
            // 向线程池申请线程
            for (int i = 1; i <= _groupDic.Keys.Count; i++)
            {
                // Queues one item per group and passes its 1-based index; the 25-thread limit set
                // just above applies to the whole process's thread pool.
                ThreadPool.QueueUserWorkItem(Go, i);
            }
            WriteLogMsg.Write("等待所有线程完成ing...");
            // 等待所有线程结束
            lock (workerLocker)
            {
                // The loop re-checks the count after every pulse; with no groups the count is
                // already 0, so the event fires at once.
                while (runningWorkers > 0)
                    Monitor.Wait(workerLocker);
            }
            WriteLogMsg.Write("所有线程完成ing...");
            if (EventThreadPoolEndResult != null)
            {//执行多线程完成后方法
                Dictionary<string, object> reservDic = new Dictionary<string, object>();
                if (_commonAction != null && _commonAction.insertIds.Count > 0)
                {
                    reservDic.Add("insertids", _commonAction.insertIds);
                }
                // Raised on the calling thread only after every worker has finished, with the
                // refresh flag always true.
                EventThreadPoolEndResult(_commonAction.GetMsgPop(), true, reservDic);
            }
        }
        /// <summary>
        /// 线程池执行任务方法
        /// </summary>
        /// <param name="instance"></param>
        private void Go(object instance)
        {
            try
            {
                WriteLogMsg.Write("第" + instance + "个任务开始......");
                _commonAction.RequestHttpServiceIdMethod(_action, _groupDic[instance.ToString()].Keys.ToList() , _groupDic[instance.ToString()], _reserveDic);

                WriteLogMsg.Write("第" + instance + "个任务完成......");
            }
            catch (Exception ex)
            {
                WriteLogMsg.Write("第" + instance + "个任务发生异常:" + ex.Message + "");
            }
            finally
            {
                lock (workerLocker)
                {
                    // This sits in finally so that a failed request still counts down; otherwise
                    // the wait in StartThreadPool would never end.
                    runningWorkers--;
                    Monitor.Pulse(workerLocker);//唤醒工具线程
                }
            }
        }
    }
}
