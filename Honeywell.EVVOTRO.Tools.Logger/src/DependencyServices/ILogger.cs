using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.Logger.DependencyServices
{
    /// <summary>
    /// Contract shared by BaseLogger and SmartConfigLogger. In the shown loggers every log call
    /// throws until Initialize succeeds, and the level check keeps a message when logLevel is at or
    /// above the message's level in enum order.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// This method will initialize the logger 
        /// </summary>
        /// <param name="parameters">The extra parameters required for vendor specific logger can be passed using this params</param>
        void Initialize(Dictionary<string, object> parameters);

        /// <summary>
        /// Indicates if the logger is initalized or not
        /// </summary>
        bool Initialized { get; }

        /// <summary>
        /// Gets or sets the log level for this logger.
        /// </summary>
        /// <value>The log level.</value>
        LogLevel logLevel { get; set; }

        /// <summary>
        /// Gets or sets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        string applicationId { get; set; }

        /// <summary>
        /// Verbose level method, this method will log the message with tag with verbose level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Verbose level.</param>
        void Verbose(string tag, string message);
        /// <summary>
        /// Debug level method, this method will log the message with tag with Debug level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Debug level.</param>
        void Debug(string tag, string message);
        /// <summary>
        ///Info level method, this method will log the message with tag with Info level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Info level.</param>
        void Info(string tag, string message);
        /// <summary>
        /// Warn level method, this method will log the message with tag with Warn level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Warn level.</param>
        void Warn(string tag, string message);
        /// <summary>
        /// Error level method, this method will log the message with tag with Error level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Error level.</param>
        void Error(string tag, string message);
        /// <summary>
        /// Error level method, this method will log the message with tag with Error level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Error level along with any exceptions.</param>
        /// <param name="exception">If you have an exception that needs to be print along with the message.</param>
        void Error(string tag, string message, Exception exception);
        /// <summary>
        /// Assert level method, this method will log the message with tag with Assert level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Assert level.</param>
        void Assert(string tag, string message);

        /// <summary>
        /// Enables the logger.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        void EnableLogger(bool enable);
    }
}
