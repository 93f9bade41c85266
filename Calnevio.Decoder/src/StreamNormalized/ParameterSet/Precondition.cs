using System;

namespace Calnevio.Decoder.StreamNormalized.ParameterSet
{
    #region · Precondition ·

    public static class Precondition
    {
        public delegate void ContractPreconditionFailedHandler(Exception exception);

        /// <summary>
        /// Determines wether exceptions be ignored.
        /// </summary>
        static Precondition()
        {
            IgnoreFailures = false;
        }


        public static bool IgnoreFailures { get; set; }

        /// <summary>
        /// Raised when a pre-condition failed
        /// </summary>
        public static event ContractPreconditionFailedHandler ContractPreconditionFailed;


        /// <summary>
        /// Evaluates a condition for pre-condition verification.
        /// </summary>
        /// <remarks>Calls the default exception handler or raises the ContractPreconditionFailed event.</remarks>
        /// <param name="condition">A boolean expression to evaluate.</param>
        /// <param name="message">An message to display if the pre-condition fails.</param>
        public static void Evaluate(bool condition, string message)
        {
            Evaluate<PreconditionFailedException>(condition, message);
        }

        /// <summary>
        /// Evaluates a condition for pre-condition verification.
        /// </summary>
        /// <remarks>Calls the default exception handler or raises the ContractPreconditionFailed event.</remarks>
        /// <typeparam name="T"></typeparam>
        /// <param name="condition">A boolean expression to evaluate.</param>
        /// <param name="message">An message to display if the pre-condition fails.</param>
        public static void Evaluate<T>(bool condition, string message = "") where T : Exception
        {
            // When set, this returns before the condition is checked, so no failure is thrown or
            // reported.
            if (IgnoreFailures) return;

            if (!condition)
            {
                FailedCondition<T>(message);
            }
        }

        /// <summary>
        /// Publishes a failed pre-condition report.
        /// </summary>
        /// <param name="message">An message to display for the report.</param>
        private static void FailedCondition<T>(string message) where T : Exception
        {
            // T must have a public constructor taking one string, or TypeFactory fails on first
            // use.
            var e = TypeFactory<T, string>.Create(message);

            // With no subscribers the exception is thrown. Otherwise it goes only to the handlers,
            // and the caller of Evaluate carries on past the failed check.
            if (ContractPreconditionFailed == null)
            {
                throw e;
            }

            ContractPreconditionFailed.Invoke(e);
        }
    }
    #endregion

    /// <summary>
    /// An exception to indicate that a pre-condition failed.
    /// </summary>
    public class PreconditionFailedException : Exception
    {
        /// <summary>
        /// Creates a new, default instance.
        /// </summary>
        public PreconditionFailedException()
        {
        }

        /// <summary>
        /// Creates a new, named instance.
        /// </summary>
        /// <param name="message"></param>
        public PreconditionFailedException(string message)
            : base(message)
        {
        }
    }
}
