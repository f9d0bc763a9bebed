#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Torroren.Sdk {
  /// <summary>
  /// Service for event subscription. Only use for events that go from MibeRex to a subscribing client.
  /// </summary>
  public static partial class EventGrpcService
  {
    /// <summary>
    /// A client reaches the method at the path "/torroren.sdk.EventGrpcService/SubscribeEvents",
    /// which is this name and the method name joined together. Client and server must use the same
    /// string, or the server does not recognise the call.
    /// </summary>
    static readonly string __ServiceName = "torroren.sdk.EventGrpcService";

    /// <summary>
    /// Each marshaller handles one message type. The method below uses the Empty one for its
    /// request and the Event one for every response it streams.
    /// </summary>
    static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = grpc::Marshallers.Create(__Helper_SerializeMessage, __Helper_DeserializeMessage<global::Google.Protobuf.WellKnownTypes.Empty>);
    static readonly grpc::Marshaller<global::Torroren.Sdk.Event> __Marshaller_torroren_sdk_Event = grpc::Marshallers.Create(__Helper_SerializeMessage, __Helper_DeserializeMessage<global::Torroren.Sdk.Event>);

    /// <summary>
    /// This is a server-streaming method. The client sends one Empty request and then reads any
    /// number of Event messages until the server ends the call.
    /// </summary>
    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Torroren.Sdk.Event> __Method_SubscribeEvents = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Torroren.Sdk.Event>(
        grpc::MethodType.ServerStreaming,
        __ServiceName,
        "SubscribeEvents",
        __Marshaller_google_protobuf_Empty,
        __Marshaller_torroren_sdk_Event);

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      // Index 0 assumes this service is the first one declared in the events file descriptor.
      get { return global::Torroren.Sdk.EventsReflection.Descriptor.Services[0]; }
    }

    /// <summary>Base class for server-side implementations of EventGrpcService</summary>
    [grpc::BindServiceMethod(typeof(EventGrpcService), "BindService")]
    public abstract partial class EventGrpcServiceBase
    {
      /// <summary>
      /// Streams all events to the subscriber. An empty message needs to be issued first.
      /// </summary>
      /// <param name="request">The request received from the client.</param>
      /// <param name="responseStream">Used for sending responses back to the client.</param>
      /// <param name="context">The context of the server-side call handler being invoked.</param>
      /// <returns>A task indicating completion of the handler.</returns>
      public virtual global::System.Threading.Tasks.Task SubscribeEvents(global::Google.Protobuf.WellKnownTypes.Empty request, grpc::IServerStreamWriter<global::Torroren.Sdk.Event> responseStream, grpc::ServerCallContext context)
      {
        // A server that does not override this method answers the call with Unimplemented status
        // instead of an empty stream.
        throw new grpc::RpcException(new grpc::Status(grpc::StatusCode.Unimplemented, ""));
      }

    }

    /// <summary>
    /// Creates service definition that can be registered with a server
    /// </summary>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static grpc::ServerServiceDefinition BindService(EventGrpcServiceBase serviceImpl)
    {
      // The definition holds a single method, and the implementation's SubscribeEvents becomes its
      // handler.
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_SubscribeEvents, serviceImpl.SubscribeEvents).Build();
    }

    /// <summary>
    /// Register service method with a service binder with or without implementation. Useful when customizing the service binding logic.
    /// Note: this method is part of an experimental API that can change or be removed without any prior notice.
    /// </summary>
    /// <param name="serviceBinder">Service methods will be bound by calling <c>AddMethod</c> on this object.</param>
    /// <param name="serviceImpl">An object implementing the server-side handling logic.</param>
    public static void BindService(grpc::ServiceBinderBase serviceBinder, EventGrpcServiceBase serviceImpl)
    {
      // Registers the same single method as the overload above, through a binder that the host
      // supplies.
      serviceBinder.AddMethod(__Method_SubscribeEvents, serviceImpl == null ? null : new grpc::ServerStreamingServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Torroren.Sdk.Event>(serviceImpl.SubscribeEvents));
    }
  }
}
#endregion
