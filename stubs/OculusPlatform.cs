// Stand-in for the Oculus Platform SDK (Oculus.Platform), a sign-in service, written from how
// src/ calls it. The logged-in user's Oculus ID is read from the environment variable OCULUS_ID;
// when that is unset, or Core.Initialize was not called, the answer is an error.
using System;
using System.Collections.Generic;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
    public static class Core
    {
        internal static bool initialized;

        public static void Initialize() { initialized = true; }
    }

    public static class Users
    {
        public static Request<User> GetLoggedInUser()
        {
            string id = Environment.GetEnvironmentVariable("OCULUS_ID");
            bool error = !Core.initialized || string.IsNullOrEmpty(id);
            return new Request<User>(new Message<User>(error, error ? null : new User { OculusID = id }));
        }
    }

    public class Request
    {
        internal static readonly Queue<Action> pending = new Queue<Action>();

        /// <summary>
        /// Delivers the answers of the requests made so far to their OnComplete callbacks.
        /// </summary>
        public static void RunCallbacks()
        {
            while (pending.Count > 0)
                pending.Dequeue()();
        }
    }

    public sealed class Request<T> : Request
    {
        readonly Message<T> message;

        internal Request(Message<T> message) { this.message = message; }

        public Request<T> OnComplete(Action<Message<T>> callback)
        {
            pending.Enqueue(() => callback(message));
            return this;
        }
    }

    public sealed class Message<T>
    {
        internal Message(bool isError, T data)
        {
            IsError = isError;
            Data = data;
        }

        public bool IsError { get; }
        public T Data { get; }
    }
}

namespace Oculus.Platform.Models
{
    public sealed class User
    {
        public string OculusID { get; internal set; }
    }
}
