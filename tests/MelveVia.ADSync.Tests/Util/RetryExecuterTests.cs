/*
 * Checks the retry executer with one fixed configuration. Under it, Execute makes at most three
 * tries, returns the first success, and rethrows the last error. A NonRetryableException stops it
 * at once.
 */
using MelveVia.ADSync.Util;

namespace MelveVia.ADSync.Tests.Util;

public class RetryExecuterTests
{
    private readonly RetryExecuterBase _executer = new(new RetryExecuterManualConfiguration(2, 1, 1));

    [Fact]
    public void Execute_ReturnsTheValueOfTheFirstTryThatSucceeds()
    {
        var tries = 0;

        // The first two calls throw, and the third returns 3.
        var result = _executer.Execute(() => ++tries < 3 ? throw new InvalidOperationException("not yet") : tries, "test");

        Assert.Equal(3, result);
    }

    [Fact]
    public void Execute_GivesUpAfterItsCountWithTheLastError()
    {
        var tries = 0;

        var error = Assert.Throws<InvalidOperationException>(() =>
            _executer.Execute<int>(() => throw new InvalidOperationException($"try {++tries}"), "test"));

        // "try 3" shows that the original exception from the last of three tries is rethrown
        // unwrapped.
        Assert.Equal("try 3", error.Message);
    }

    [Fact]
    public void Execute_PassesANonRetryableErrorsCauseOnAtOnce()
    {
        var tries = 0;

        // The wrapped ArgumentException is thrown, not the NonRetryableException itself.
        Assert.Throws<ArgumentException>(() =>
            _executer.Execute<int>(() => { tries++; throw new NonRetryableException("stop", new ArgumentException()); }, "test"));

        Assert.Equal(1, tries);
    }
}
