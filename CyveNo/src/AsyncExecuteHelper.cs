/*
 * Wraps caller-supplied delegates in thread-pool tasks: polling a condition until it is true (some
 * variants give up after about five seconds), delaying and then running actions, running two
 * functions in parallel with a failure continuation, and building unstarted typed tasks. Several
 * public methods are async void, so callers cannot await them. Errors raised inside the awaited
 * work are caught in each method and written to the console and to LogHelper at ERROR level,
 * tagged with the task name. Each method prints the thread id, whether it is a pool thread, and
 * usually the elapsed milliseconds. The private TaskMethod holds the cancellable polling loop used
 * by AsyncExecuteWaitForTrueOrCancel.
 */
using DrareTra.Helpers;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyveNo
{
    /// <summary>
    /// Holds no fields; every call works only on its own arguments and locals.
    /// </summary>
    public class AsyncExecuteHelper
    {
        /// <summary>
        /// Fire-and-forget wait whose only visible effect, once condition returns true, is the
        /// timing line. There is no timeout, so a condition that never turns true keeps the loop
        /// polling indefinitely. Because the method is async void, the caller gets no handle to
        /// observe completion.
        /// </summary>
        public static async void AsyncExecuteWaitForTrue(string taskName, Func<bool> condition, int waitMilliseconds = 100)
        {
            try
            {
                // Awaiting Task.Run is what lets an exception thrown by condition reach the catch
                // blocks below, instead of being left on the pool task.
                await Task.Run(async () =>
                {
                    DateTime dtBegin = DateTime.Now;

                    while (!condition.Invoke())
                    {
                        // Task.Delay frees the pool thread between checks rather than blocking it.
                        // With waitMilliseconds 100, the condition is checked about ten times a
                        // second.
                        await Task.Delay(waitMilliseconds);
                    }

                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms. waitMilliseconds is {waitMilliseconds} ms");
                });
            }
            catch (NotImplementedException ex)
            {
                // All three catch blocks build the same message (task name, a fixed marker and the
                // full exception text) and send it to the console and the ERROR log. The general
                // Exception clause has to stay last for the more specific clauses to compile.
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }
        /// <summary>
        /// Waits for condition for at most about five seconds and then runs TaskMethod whether or
        /// not the condition became true. TaskMethod must therefore cope with the condition still
        /// being false.
        /// </summary>
        public static async void AsyncExecuteWaitForTrueToDo(string taskName, Func<bool> condition, Action TaskMethod, int waitMilliseconds = 100)
        {
            try
            {
                await Task.Run(() =>
                {
                    DateTime dtBegin = DateTime.Now;

                    int iCount = 1;
                    while (!condition.Invoke())
                    {
                        // Thread.Sleep blocks the pool thread for the whole interval, unlike the
                        // Task.Delay loop in AsyncExecuteWaitForTrue.
                        Thread.Sleep(waitMilliseconds);
                        // Cap worked for waitMilliseconds 100: after the 51st sleep iCount is 51,
                        // and 51*100 = 5100 > 5000, so the loop gives up after about 5.1 s. With
                        // waitMilliseconds 0 the product stays 0 and the cap never fires.
                        if (iCount * waitMilliseconds > 5000)
                        {
                            break;
                        }
                        iCount++;
                    }
                    // If TaskMethod throws, the timing line is skipped and the exception lands in
                    // the catch blocks.
                    TaskMethod.Invoke();

                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms. waitMilliseconds is {waitMilliseconds} ms");
                });
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }

        /// <summary>
        /// Unlike the async void methods this returns a Task, so callers can await it. The
        /// CancellationTokenSource is handed back only after the polling run in TaskMethod has
        /// ended, either normally or through a caught error.
        /// </summary>
        public static async Task<CancellationTokenSource> AsyncExecuteWaitForTrueOrCancel(string taskName, Func<bool> condition, int waitMilliseconds)
        {
            CancellationTokenSource cts = new CancellationTokenSource();
            try
            {
                // The token given to Task.Run only stops the delegate from starting if it is
                // already cancelled. Once the delegate is running, cancellation is seen only
                // through the IsCancellationRequested check inside TaskMethod.
                await Task.Run(() =>
                {
                    TaskMethod(taskName, condition, waitMilliseconds, cts.Token);
                }, cts.Token);
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }

            // Returned on the error path as well, so the caller always receives a source; it is
            // not disposed here.
            return cts;
        }
        /// <summary>
        /// Runs TaskMethod once after a fixed blocking delay. With the default of 0 it still runs
        /// on a pool thread, just without pausing.
        /// </summary>
        public static async void AsyncExecuteWaitForSeconds(string taskName, Action TaskMethod, int waitMilliseconds = 0)
        {
            try
            {
                await Task.Run(() =>
                {
                    DateTime dtBegin = DateTime.Now;

                    Thread.Sleep(waitMilliseconds);
                    TaskMethod.Invoke();

                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms. waitMilliseconds is {waitMilliseconds} ms");
                });
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }

        /// <summary>
        /// Two-step timer. With waitMilliseconds 500, TaskMethod runs about 500 ms after the call
        /// and TaskMethodNext about 500 ms after TaskMethod returns, so the total is roughly 1000
        /// ms plus the first action's run time.
        /// </summary>
        public static async void AsyncExecuteWaitForSeconds(string taskName, Action TaskMethod, Action TaskMethodNext, int waitMilliseconds)
        {
            try
            {
                await Task.Run(async () =>
                {
                    DateTime dtBegin = DateTime.Now;

                    await Task.Delay(waitMilliseconds);

                    // If TaskMethod throws, TaskMethodNext never runs and the exception goes to
                    // the catch blocks.
                    TaskMethod.Invoke();

                    await Task.Delay(waitMilliseconds);

                    TaskMethodNext.Invoke();

                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms. waitMilliseconds is {waitMilliseconds} ms");
                });
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }

        /// <summary>
        /// Synchronous: it blocks the calling thread until both functions have finished. Both tasks
        /// sleep and then run in parallel on the pool, so with waitMilliseconds 1000 the call takes
        /// about 1 s plus the slower function, not 2 s. Their bool results are not used here.
        /// </summary>
        public static void AsyncExecuteMoreTask(string taskName, Func<bool> TaskMethod, Func<bool> TaskMethodNext, Action ComplexTaskMethod, int waitMilliseconds)
        {
            try
            {
                // The tasks below are created cold with new Task<bool>, so nothing runs until
                // Start is called.
                DateTime dtBegin = DateTime.Now;

                //异步任务
                Task<bool> task1 = new Task<bool>(() =>
                {
                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.");

                    Thread.Sleep(waitMilliseconds);
                    return TaskMethod.Invoke();
                });
                Task<bool> task2 = new Task<bool>(() =>
                {
                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.");

                    Thread.Sleep(waitMilliseconds);
                    return TaskMethodNext.Invoke();
                });

                //异常处理
                Task.WhenAll(new[] { task1, task2 }).
                    ContinueWith(t =>
                    {
                        // This continuation is attached to the combined WhenAll task. Because of
                        // OnlyOnFaulted, it runs only when at least one of the two functions
                        // threw. If both succeed, it is cancelled and ComplexTaskMethod is never
                        // called.
                        ComplexTaskMethod.Invoke();
                        Console.WriteLine("Result: {0}", t.Result);
                    }, TaskContinuationOptions.OnlyOnFaulted); //只关注失败的执行

                // Each Start schedules its task on the default scheduler, so the two functions can
                // overlap.
                task1.Start();
                task2.Start();

                //阻塞主线程直到异步任务结束
                Task.WaitAll(task1, task2);

                // Reached only when both functions succeed. If either faults, Task.WaitAll throws
                // an AggregateException, which only the general Exception clause catches, so this
                // timing line is skipped.
                Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms. waitMilliseconds is {waitMilliseconds} ms");
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }

        /// <summary>
        /// Starts TaskMethod and returns without waiting. TaskMethodEnd then runs in a continuation
        /// after the task finishes, whether it succeeded or failed, since no continuation option is
        /// given.
        /// </summary>
        public static void AsyncExecuteContinueWith(string taskName, Func<bool> TaskMethod, Action TaskMethodEnd)
        {
            try
            {
                DateTime dtBegin = DateTime.Now;

                //异步任务
                Task<bool> task1 = new Task<bool>(() =>
                {
                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.");

                    return TaskMethod.Invoke();
                });

                task1.Start();

                //ContinueWith 方式
                task1.ContinueWith(t =>
                {
                    TaskMethodEnd.Invoke();
                    Console.WriteLine($"任务完成后的执行结果：{t.Result.ToString()}");
                });

                // Printed right after scheduling, so the elapsed time covers only setup, not
                // TaskMethod. Exceptions from TaskMethod or TaskMethodEnd are stored on the tasks
                // and never reach these catch blocks.
                Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms.");
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }

        /// <summary>
        /// Fire-and-forget run of one action on the pool. Completion and errors are visible only
        /// through the console and the log.
        /// </summary>
        public static async void CreateTask(string taskName, Action TaskMethod)
        {
            try
            {
                await Task.Run(() =>
                {
                    DateTime dtBegin = DateTime.Now;

                    TaskMethod.Invoke();

                    Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms.");
                });
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
        }

        /// <summary>
        /// Returns a cold task that is built but never started. The caller must call Start (or
        /// RunSynchronously) before awaiting it, or the await never completes. The logged time
        /// covers only construction, and exceptions thrown by TaskMethod are stored in the task
        /// rather than caught here.
        /// </summary>
        public static Task<int> CreateTask(string taskName, Func<int> TaskMethod)
        {
            // Stays null only if building the task throws; in that case null is returned after
            // logging.
            Task<int> t = null;
            try
            {
                DateTime dtBegin = DateTime.Now;

                t = new Task<int>(() =>
                {

                    return TaskMethod.Invoke();
                });

                Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms.");
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }

            return t;
        }

        /// <summary>
        /// Same pattern as the Func&lt;int&gt; overload: an unstarted Task&lt;bool&gt; that the
        /// caller must start.
        /// </summary>
        public static Task<bool> CreateTask(string taskName, Func<bool> TaskMethod)
        {
            Task<bool> t = null;
            try
            {
                DateTime dtBegin = DateTime.Now;

                t = new Task<bool>(() =>
                {

                    return TaskMethod.Invoke();
                });

                Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms.");
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }

            return t;
        }

        /// <summary>
        /// Same unstarted-task pattern for string results. The overload is picked by the return
        /// type of the delegate that is passed.
        /// </summary>
        public static Task<string> CreateTask(string taskName, Func<string> TaskMethod)
        {
            Task<string> t = null;
            try
            {
                DateTime dtBegin = DateTime.Now;

                t = new Task<string>(() =>
                {

                    return TaskMethod.Invoke();
                });

                Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms.");
            }
            catch (NotImplementedException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (InvalidOperationException ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }
            catch (Exception ex)
            {
                string errorMessage = taskName + " 任务报错！" + ex.ToString();
                Console.WriteLine(errorMessage);
                LogHelper.WriteLog(errorMessage, LogType.ERROR);
            }

            return t;
        }
        /// <summary>
        /// Blocking poll loop used by AsyncExecuteWaitForTrueOrCancel. It stops on the first of
        /// three events: condition returns true, the token is cancelled, or iCount*waitMilliseconds
        /// passes 5000.
        /// </summary>
        private static void TaskMethod(string taskName, Func<bool> condition, int waitMilliseconds, CancellationToken token)
        {
            DateTime dtBegin = DateTime.Now;

            int iCount = 1;
            while (!condition.Invoke())
            {
                Thread.Sleep(waitMilliseconds);
                // Cancellation is checked only after a sleep, so a cancel is noticed up to one
                // interval late, and the condition is not rechecked before breaking. With
                // waitMilliseconds 250 the cap fires at iCount 21 (21*250 = 5250), after about
                // 5.25 s.
                if (token.IsCancellationRequested || iCount * waitMilliseconds > 5000)
                {
                    //break the task
                    break;
                }
                iCount++;
            }


            // Printed however the loop ended (condition, cancellation or cap); nothing tells the
            // caller which one it was.
            Console.WriteLine($"Task {taskName} is running on a thread id {Thread.CurrentThread.ManagedThreadId}. Is thread pool thread: {Thread.CurrentThread.IsThreadPoolThread}.timeTotal is {DateTime.Now.Subtract(dtBegin).TotalMilliseconds} ms. waitMilliseconds is {waitMilliseconds} ms");
        }
    }
}
