using Honeywell.EVVOTRO.Tools.Logger.DependencyServices;
using System;
using System.Collections.Generic;

namespace Honeywell.EVVOTRO.Tools.Logger
{
    /// <summary>
    ///  This Base Logger that implements <ILogger>
    /// </summary>
    /// <remarks>
    /// This class will have basic impelementation of logging methods and level that 
    /// will be applicable for most vendor Loggers. This can be overriden by child
    /// classes to have vendor specific implementaion.
    /// </remarks>
    public abstract class BaseLogger : ILogger
    {
        /// <summary>
        /// Verbose level method, this method will log the message with tag with verbose level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Verbose level.</param>
        public abstract void Verbose(string tag, string message);

        /// <summary>
        /// Debug level method, this method will log the message with tag with Debug level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Debug level.</param>
        public abstract void Debug(string tag, string message);

        /// <summary>
        ///Info level method, this method will log the message with tag with Info level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Info level.</param>
        public abstract void Info(string tag, string message);

        /// <summary>
        /// Warn level method, this method will log the message with tag with Warn level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Warn level.</param>
        public abstract void Warn(string tag, string message);

        /// <summary>
        /// Error level method, this method will log the message with tag with Error level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Error level.</param>
        public abstract void Error(string tag, string message);

        /// <summary>
        /// Error level method, this method will log the message with tag with Error level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Error level along with any exceptions.</param>
        /// <param name="exception">If you have an exception that needs to be print along with the message.</param>
        public abstract void Error(string tag, string message, Exception exception);

        /// <summary>
        /// Assert level method, this method will log the message with tag with Assert level
        /// </summary>
        /// <param name="tag">This is the tag this message making it easier to filter and see only relevent logging.</param>
        /// <param name="message">This is the message you want to print at Assert level.</param>
        public abstract void Assert(string tag, string message);

        /// <summary>
        /// Indicates if the logger is initalized or not
        /// </summary>
        public bool Initialized { get { return _isInitialized; } }

        /// <summary>
        /// This method will initialize the logger 
        /// </summary>
        /// <param name="parameters">The extra parameters required for vendor specific logger can be passed using this params</param>
        public abstract void Initialize(Dictionary<string, object> parameters);
        /// <summary>
        /// Gets or sets the log level for this logger.
        /// </summary>
        /// <value>The log level.</value>
        public LogLevel logLevel { get; set; } = LogLevel.ERROR;
        /// <summary>
        /// Gets or sets the application identifier.
        /// </summary>
        /// <value>The application identifier.</value>
        public string applicationId { get; set; }

        /// <summary>
        /// Enables the logger.
        /// </summary>
        /// <param name="enable">If set to <c>true</c> enable.</param>
        public void EnableLogger(bool enable) { _enabled = enable; }

        /// <summary>
        /// Indicates if this logger is enabled or not
        /// </summary>
        protected bool _enabled = true;
        /// <summary>
        /// Indicates if the logger is initalized or not
        /// </summary>
        protected bool _isInitialized = false;
    }
}
