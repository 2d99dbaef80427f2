// Stand-in for MAUI's MessagingCenter, which MAUI 10 made internal: the same static calls, so callers stay as they are.
namespace GallaVik
{
    public static class MessagingCenter
    {
        record Subscription(object Subscriber, string Message, Type Sender, Type Args, Delegate Callback);

        /// <summary>
        /// Subscribers are kept by strong reference until they unsubscribe, and nulls are not
        /// checked, whereas MAUI's MessagingCenter held subscribers weakly and threw on a null
        /// subscriber or callback.
        /// </summary>
        static readonly List<Subscription> subscriptions = new();

        public static void Send<TSender>(TSender sender, string message) where TSender : class =>
            Deliver(typeof(TSender), null, message, s => ((Action<TSender>)s.Callback)(sender));

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class =>
            Deliver(typeof(TSender), typeof(TArgs), message, s => ((Action<TSender, TArgs>)s.Callback)(sender, args));

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class
        {
            lock (subscriptions) subscriptions.Add(new(subscriber, message, typeof(TSender), null, callback));
        }

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class
        {
            lock (subscriptions) subscriptions.Add(new(subscriber, message, typeof(TSender), typeof(TArgs), callback));
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), null);

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => Equals(s.Subscriber, subscriber) && s.Message == message && s.Sender == sender && s.Args == args);
        }

        static void Deliver(Type sender, Type args, string message, Action<Subscription> call)
        {
            List<Subscription> targets;
            lock (subscriptions) targets = subscriptions.Where(s => s.Message == message && s.Sender == sender && s.Args == args).ToList();
            foreach (var s in targets) call(s);
        }
    }
}
