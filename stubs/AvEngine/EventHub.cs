// Stand-in for the AV engine that MibeRex connects to: hands every event to each subscribed stream.

using System.Threading.Channels;
using Google.Protobuf.WellKnownTypes;
using Torroren.Sdk;

namespace AvEngine;

public sealed class EventHub
{
    private readonly List<Channel<Event>> _subscribers = new();

    public int SubscriberCount
    {
        get { lock (_subscribers) return _subscribers.Count; }
    }

    public Channel<Event> Subscribe()
    {
        var channel = Channel.CreateUnbounded<Event>(new UnboundedChannelOptions { SingleReader = true });
        lock (_subscribers) _subscribers.Add(channel);
        return channel;
    }

    public void Unsubscribe(Channel<Event> channel)
    {
        lock (_subscribers) _subscribers.Remove(channel);
        channel.Writer.TryComplete();
    }

    public void Publish(Event evt)
    {
        evt.Timestamp = Timestamp.FromDateTime(DateTime.UtcNow);
        lock (_subscribers)
        {
            foreach (var subscriber in _subscribers)
                subscriber.Writer.TryWrite(evt);
        }
    }

    /// <summary>
    /// Waits until at least one client listens to the event stream.
    /// </summary>
    public async Task<bool> WaitForSubscriberAsync(TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (SubscriberCount == 0)
        {
            if (DateTime.UtcNow > end)
                return false;
            await Task.Delay(20);
        }
        return true;
    }
}
