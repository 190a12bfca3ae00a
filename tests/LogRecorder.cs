/*
 * Acts as both logger provider and logger: every category gets this same instance and every level
 * is enabled. Each entry is stored with its formatted message and its exception in a concurrent
 * queue, so entries from concurrent calls can be appended without locks.
 */
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;

namespace EvraNix.DirectConnect.Tests;

/// <summary>
/// Keeps every log entry so tests can see what the Logger aspects wrote.
/// </summary>
class LogRecorder : ILoggerProvider, ILogger
{
    public readonly ConcurrentQueue<(LogLevel Level, string Message, Exception? Exception)> Entries = new();

    public ILogger CreateLogger(string categoryName) => this;

    /// <summary>
    /// Scopes are ignored, and their state is never recorded.
    /// </summary>
    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        Entries.Enqueue((logLevel, formatter(state, exception), exception));
    }

    public void Dispose()
    {
    }
}
