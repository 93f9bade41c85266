/*
 * Runs a caller's Action on the WPF UI thread through Application.Current.Dispatcher, in several
 * ways that differ in which thread waits and when the caller gets control back. The Task-based
 * methods first move to a thread-pool thread, optionally wait waitMilliseconds, then pass the
 * Action to the UI thread with Invoke, where the pool thread blocks until it finishes, or with
 * BeginInvoke, where the work is only queued or is queued and awaited. The App methods call the
 * dispatcher straight from the calling thread. Each method writes the task name, thread id and
 * elapsed milliseconds to the console, and each catch block logs the same text through LogHelper
 * with LogType.Ex.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Windows;
using DrareTra.Helpers;

namespace CyveNo
{
    /// <summary>
    /// Every member is static and no field is shared, so the methods can be called in any order;
    /// each call needs Application.Current to be set, or the dereference throws and is logged.
    /// </summary>
    public class AsyncExecuteUIHelper
    {
        /// <summary>
        /// 异步执行，同步Dispatcher.Invoke返回
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        public static void AsyncExecuteTaskUIInvoke(string taskName, Action contentMethod)
        {
             
            try
            {
                // The Task is neither awaited nor returned, so this method returns at once.
                // Exceptions thrown inside the task, including ones from contentMethod, never
                // reach the catch blocks below; the continuation after the task logs them.
                Task timeoutTask = Task.Run(() => //使用异步任务，为了不阻塞线程
                {
                    // dtBegin is read on the pool thread before Invoke, so the logged time
                    // includes the wait in the UI thread's queue as well as contentMethod's own
                    // run time.
                    DateTime dtBegin = DateTime.Now;
                    // Invoke blocks this pool thread until contentMethod has finished on the UI
                    // thread, so the console line below always comes after the UI work.
                    Application.Current.Dispatcher.Invoke(() =>//Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                    {
                        contentMethod.Invoke();
                    });
                  
 
                    // The thread id printed here is the pool thread's, not the UI thread's,
                    // because this line runs outside the Invoke delegate.
                    Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms.", taskName, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds));


                });
                // OnlyOnFaulted means this logger runs only when the task ends with an exception;
                // t.Exception is the AggregateException that wraps it, so its ToString lists the
                // inner exceptions.
                timeoutTask.ContinueWith(t =>
                {
                    string strEx = taskName + " 任务报错！" + t.Exception.ToString();
                    Console.WriteLine(strEx);
                    LogHelper.WriteLog(strEx, LogType.Ex);
                }, TaskContinuationOptions.OnlyOnFaulted);

            }
            catch (NotImplementedException ex)
            {
                 
                // The specific catches have to stand before catch (Exception), as the compiler
                // requires; all three log the same text and differ only in which type they match.
                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {
                
                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {
                
                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
                
        }

        /// <summary>
        /// await 异步延时执行
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        /// <param name="waitMilliseconds"></param>
        public static async void AsyncExecuteAwaitTaskUIInvoke(string taskName, Action contentMethod, int waitMilliseconds)
        {
            // As an async void method it returns to its caller at the first await and gives back
            // nothing to await, so callers cannot tell when contentMethod has run, and the catch
            // blocks below are the only place its failures show up.
            try
            {
               // Awaiting the Task.Run task makes faults inside the lambda, such as a null
               // Application.Current, rethrow here and reach the catch blocks, unlike in
               // AsyncExecuteTaskUIInvoke.
               await Task.Run(async () => //使用异步任务，为了不阻塞线程
                {

                    // Because dtBegin is read before the delay, the logged total includes
                    // waitMilliseconds: with 500 and a 20 ms UI action it reports a little over
                    // 520 ms.
                    DateTime dtBegin = DateTime.Now;
                    // Task.Delay waits without holding a thread; 0 continues at once, -1 waits
                    // forever, and any value below -1 throws ArgumentOutOfRangeException, which
                    // surfaces at the outer await and is logged by the general catch.
                    await Task.Delay(waitMilliseconds);
                    Application.Current.Dispatcher.Invoke(() => //Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                    {
                        contentMethod.Invoke();

                    });

                    Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms. waitMilliseconds is {4} ms", taskName, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds, waitMilliseconds));


                });

            }
            catch (NotImplementedException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }

        }
        /// <summary>
        ///  await 异步延时执行
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        /// <param name="waitMilliseconds"></param>
        public static async void AsyncExecuteAwaitTaskUIBeginInvoke(string taskName, Action contentMethod, int waitMilliseconds)
        {
            try
            {
                await Task.Run(async () => //使用异步任务，为了不阻塞线程
                {

                    DateTime dtBegin = DateTime.Now;
                    await Task.Delay(waitMilliseconds);
                    // BeginInvoke queues contentMethod at Normal priority and returns a
                    // DispatcherOperation; awaiting it frees the pool thread while the UI thread
                    // works and resumes once the operation completes, so the log line below still
                    // follows contentMethod.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>//Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                    {
                        contentMethod.Invoke();

                    }));

                    // After the awaits the code may resume on a different pool thread, so the id
                    // printed need not be the thread that started the delay.
                    Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms. waitMilliseconds is {4} ms", taskName, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds, waitMilliseconds));



                });

            }
            catch (NotImplementedException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }

        }
        /// <summary>
        /// 异步执行，异步BeginInvoke返回
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        /// <returns></returns>
        public static async Task AsyncExecuteTaskUIBeginInvoke(string taskName, Action contentMethod)
        {
            try
            {
                
                // The awaited Task.Run only queues the work and does not wait for it, so the
                // returned Task completes once the item is queued, usually before contentMethod
                // runs; exceptions from contentMethod arise later on the UI thread and do not
                // reach these catch blocks.
                await Task.Run(() => //使用异步任务，为了不阻塞线程
                {
                    // Background priority lets the item run only after queued work of higher
                    // priority, such as input and rendering, has been processed.
                    Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>//Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                    {
                        // dtBegin is read on the UI thread inside the queued item, so the logged
                        // time covers only contentMethod, and the thread id printed is the UI
                        // thread's.
                        DateTime dtBegin = DateTime.Now;

                        contentMethod.Invoke();
                        Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms.", taskName, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds));



                    }));

                }
);

            }
            catch (NotImplementedException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
        }
        /// <summary>
        /// 异步执行，同步Dispatcher.Invoke  返回
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        public static void AsyncExecuteAppUIInvoke(string taskName, Action contentMethod)
        {
            try

            {
                // dtBegin comes before Invoke, so when called from a background thread the logged
                // time includes the wait for the UI thread to pick up the call.
                DateTime dtBegin = DateTime.Now;
             
                // From a background thread Invoke blocks the caller until contentMethod has run on
                // the UI thread; from the UI thread itself it runs contentMethod inline, so either
                // way this method returns only after contentMethod finishes.
                Application.Current.Dispatcher.Invoke(() =>//Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                {
                    
                    contentMethod.Invoke();


                });
                Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms.", taskName,  Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds));


            }
            catch (NotImplementedException ex)
            {
             
                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {
                
                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {
                
                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }


        }

        /// <summary>
        /// 异步执行，异步BeginInvoke返回
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        /// <param name="dispatcherPriority"></param>
        /// <returns>BeginInvoke同步和异步的调用未释放方法（UI线程）</returns>
        public static DispatcherOperation AsyncExecuteAppUIBeginInvoke(string taskName, Action contentMethod, DispatcherPriority dispatcherPriority = DispatcherPriority.Background)
        {
            // Stays null when BeginInvoke throws, for example when Application.Current is null, so
            // callers get null rather than an operation and must check before waiting on it.
            DispatcherOperation dispatcherOperation = null;
            try

            {
                // The item is only queued and this method returns at once; the returned
                // DispatcherOperation lets the caller wait for it, abort it or change its
                // priority.
                dispatcherOperation= Application.Current.Dispatcher.BeginInvoke(dispatcherPriority, new Action(() =>//Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                {
                    DateTime dtBegin = DateTime.Now;

                    contentMethod.Invoke();
                    Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms.", taskName, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds));



                }));

            }
            catch (NotImplementedException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            return dispatcherOperation;

        }

        /// <summary>
        /// 异步执行，异步BeginInvoke返回
        /// </summary>
        /// <param name="taskName"></param>
        /// <param name="contentMethod"></param>
        /// <param name="dispatcherPriority"></param>
        public static void AsyncExecuteAppUIBeginInvoke(string taskName, Action contentMethod, object pArg, DispatcherPriority dispatcherPriority = DispatcherPriority.Background)
        {

            // This overload returns nothing, so unlike the one above the caller gets no
            // DispatcherOperation to wait on or abort.
            try

            {

                // pArg is passed to BeginInvoke as the delegate argument, and the Action takes it
                // as its one parameter. The call chosen is BeginInvoke(Delegate, DispatcherPriority,
                // object[]), with pArg as a one-element array.
                Application.Current.Dispatcher.BeginInvoke(new Action<object>((arg) =>//Application.Current.Dispatcher.Invoke 或BeginInvoke同步和异步的调用未释放方法（UI线程）
                {
                    DateTime dtBegin = DateTime.Now;

                    contentMethod.Invoke();
                    Console.WriteLine(String.Format("Task {0} is running on a thread id {1}. Is thread pool thread: {2}.timeTotal is {3} ms.", taskName, Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.IsThreadPoolThread, DateTime.Now.Subtract(dtBegin).TotalMilliseconds));



                }), dispatcherPriority, pArg);

            }
            catch (NotImplementedException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (InvalidOperationException ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }
            catch (Exception ex)
            {

                string strEx = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(strEx);
                LogHelper.WriteLog(strEx, LogType.Ex);
            }

        }
    }
}
