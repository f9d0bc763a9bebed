using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Google.Protobuf;
using Grpc.Core;
using grpc = global::Grpc.Core;

namespace Torroren.Sdk.Quarantine {
  public static partial class QuarantineService {
    static readonly string __ServiceName = "torroren.sdk.quarantine.QuarantineService";

    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    [global::System.Reflection.ObfuscationAttribute(Exclude=true)]
    private static class __Helper_MessageCache<T>
    {
      public static readonly bool IsBufferMessage = global::System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Google.Protobuf.IBufferMessage)).IsAssignableFrom(typeof(T));
    }

    [GeneratedCode("grpc_csharp_plugin", null)]
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, global::Grpc.Core.SerializationContext context) {
      if (message is global::Google.Protobuf.IBufferMessage) {
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        context.Complete();
        return;
      }

      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }
    
    [GeneratedCode("grpc_csharp_plugin", null)]
    static T __Helper_DeserializeMessage<T>(global::Grpc.Core.DeserializationContext context, global::Google.Protobuf.MessageParser<T> parser) where T : global::Google.Protobuf.IMessage<T> {
      if (__Helper_MessageCache<T>.IsBufferMessage) {
        return parser.ParseFrom(context.PayloadAsReadOnlySequence());
      }
      return parser.ParseFrom(context.PayloadAsNewBuffer());
    }

    /// <summary>Service descriptor</summary>
    public static global::Google.Protobuf.Reflection.ServiceDescriptor Descriptor
    {
      get { return QuarantineServiceReflection.Descriptor.Services[0]; }
    }

    static readonly grpc::Marshaller<global::Torroren.Sdk.Quarantine.RestoreRequest> __Marshaller_torroren_sdk_quarantine_RestoreRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Torroren.Sdk.Quarantine.RestoreRequest.Parser));
    static readonly grpc::Marshaller<global::Google.Protobuf.WellKnownTypes.Empty> __Marshaller_google_protobuf_Empty = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Google.Protobuf.WellKnownTypes.Empty.Parser));
    static readonly grpc::Marshaller<global::Torroren.Sdk.Quarantine.RestoreLocationRequest> __Marshaller_torroren_sdk_quarantine_RestoreLocationRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Torroren.Sdk.Quarantine.RestoreLocationRequest.Parser));
    static readonly grpc::Marshaller<global::Torroren.Sdk.Quarantine.DeletionRequest> __Marshaller_torroren_sdk_quarantine_DeletionRequest = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Torroren.Sdk.Quarantine.DeletionRequest.Parser));
    static readonly grpc::Marshaller<global::Torroren.Sdk.Quarantine.QuarantineItemList> __Marshaller_torroren_sdk_quarantine_QuarantineItemList = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Torroren.Sdk.Quarantine.QuarantineItemList.Parser));
    static readonly grpc::Marshaller<global::Torroren.Sdk.Quarantine.MigrateQuarantine> __Marshaller_torroren_sdk_quarantine_MigrateQuarantine = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Torroren.Sdk.Quarantine.MigrateQuarantine.Parser));
    static readonly grpc::Marshaller<global::Torroren.Sdk.Common.BooleanResponse> __Marshaller_torroren_sdk_common_BooleanResponse = grpc::Marshallers.Create(__Helper_SerializeMessage, context => __Helper_DeserializeMessage(context, global::Torroren.Sdk.Common.BooleanResponse.Parser));

    static readonly grpc::Method<global::Torroren.Sdk.Quarantine.RestoreRequest, global::Google.Protobuf.WellKnownTypes.Empty> __Method_RestoreFromQuarantine = new grpc::Method<global::Torroren.Sdk.Quarantine.RestoreRequest, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RestoreFromQuarantine",
        __Marshaller_torroren_sdk_quarantine_RestoreRequest,
        __Marshaller_google_protobuf_Empty);

    static readonly grpc::Method<global::Torroren.Sdk.Quarantine.RestoreLocationRequest, global::Google.Protobuf.WellKnownTypes.Empty> __Method_RestoreLocationFromQuarantine = new grpc::Method<global::Torroren.Sdk.Quarantine.RestoreLocationRequest, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "RestoreLocationFromQuarantine",
        __Marshaller_torroren_sdk_quarantine_RestoreLocationRequest,
        __Marshaller_google_protobuf_Empty);

    static readonly grpc::Method<global::Torroren.Sdk.Quarantine.DeletionRequest, global::Google.Protobuf.WellKnownTypes.Empty> __Method_DeleteFromQuarantine = new grpc::Method<global::Torroren.Sdk.Quarantine.DeletionRequest, global::Google.Protobuf.WellKnownTypes.Empty>(
        grpc::MethodType.Unary,
        __ServiceName,
        "DeleteFromQuarantine",
        __Marshaller_torroren_sdk_quarantine_DeletionRequest,
        __Marshaller_google_protobuf_Empty);

    static readonly grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Torroren.Sdk.Quarantine.QuarantineItemList> __Method_GetQuarantineItems = new grpc::Method<global::Google.Protobuf.WellKnownTypes.Empty, global::Torroren.Sdk.Quarantine.QuarantineItemList>(
        grpc::MethodType.Unary,
        __ServiceName,
        "GetQuarantineItems",
        __Marshaller_google_protobuf_Empty,
        __Marshaller_torroren_sdk_quarantine_QuarantineItemList);

    static readonly grpc::Method<global::Torroren.Sdk.Quarantine.MigrateQuarantine, global::Torroren.Sdk.Common.BooleanResponse> __Method_MigrateQuarantinedItem = new grpc::Method<global::Torroren.Sdk.Quarantine.MigrateQuarantine, global::Torroren.Sdk.Common.BooleanResponse>(
        grpc::MethodType.Unary,
        __ServiceName,
        "MigrateQuarantinedItem",
        __Marshaller_torroren_sdk_quarantine_MigrateQuarantine,
        __Marshaller_torroren_sdk_common_BooleanResponse);

    /// <summary>Builds a service definition from the given implementation.</summary>
    /// <param name="serviceImpl">The implementation of the service methods.</param>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static grpc::ServerServiceDefinition BindService(QuarantineServiceBase serviceImpl)
    {
      return grpc::ServerServiceDefinition.CreateBuilder()
          .AddMethod(__Method_RestoreFromQuarantine, serviceImpl.RestoreFromQuarantine)
          .AddMethod(__Method_RestoreLocationFromQuarantine, serviceImpl.RestoreLocationFromQuarantine)
          .AddMethod(__Method_DeleteFromQuarantine, serviceImpl.DeleteFromQuarantine)
          .AddMethod(__Method_GetQuarantineItems, serviceImpl.GetQuarantineItems)
          .AddMethod(__Method_MigrateQuarantinedItem, serviceImpl.MigrateQuarantinedItem)
          .Build();
    }

    /// <summary>Registers the service methods with the given binder.</summary>
    /// <param name="serviceBinder">The binder that receives the methods.</param>
    /// <param name="serviceImpl">The implementation of the service methods.</param>
    [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
    public static void BindService(grpc::ServiceBinderBase serviceBinder, QuarantineServiceBase serviceImpl)
    {
      serviceBinder.AddMethod(__Method_RestoreFromQuarantine, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Torroren.Sdk.Quarantine.RestoreRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.RestoreFromQuarantine));
      serviceBinder.AddMethod(__Method_RestoreLocationFromQuarantine, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Torroren.Sdk.Quarantine.RestoreLocationRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.RestoreLocationFromQuarantine));
      serviceBinder.AddMethod(__Method_DeleteFromQuarantine, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Torroren.Sdk.Quarantine.DeletionRequest, global::Google.Protobuf.WellKnownTypes.Empty>(serviceImpl.DeleteFromQuarantine));
      serviceBinder.AddMethod(__Method_GetQuarantineItems, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Google.Protobuf.WellKnownTypes.Empty, global::Torroren.Sdk.Quarantine.QuarantineItemList>(serviceImpl.GetQuarantineItems));
      serviceBinder.AddMethod(__Method_MigrateQuarantinedItem, serviceImpl == null ? null : new grpc::UnaryServerMethod<global::Torroren.Sdk.Quarantine.MigrateQuarantine, global::Torroren.Sdk.Common.BooleanResponse>(serviceImpl.MigrateQuarantinedItem));
    }

    public partial class QuarantineServiceClient : grpc::ClientBase<QuarantineServiceClient>
    {
      /// <summary>Creates a new client for QuarantineService</summary>
      /// <param name="channel">The channel to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public QuarantineServiceClient(grpc::ChannelBase channel) : base(channel)
      {
      }
      /// <summary>Creates a new client for QuarantineService that uses a custom <c>CallInvoker</c>.</summary>
      /// <param name="callInvoker">The callInvoker to use to make remote calls.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      public QuarantineServiceClient(grpc::CallInvoker callInvoker) : base(callInvoker)
      {
      }
      /// <summary>Protected parameterless constructor to allow creation of test doubles.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected QuarantineServiceClient() : base()
      {
      }
      /// <summary>Protected constructor to allow creation of configured clients.</summary>
      /// <param name="configuration">The client configuration.</param>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected QuarantineServiceClient(ClientBaseConfiguration configuration) : base(configuration)
      {
      }
      /// <summary>Creates a new instance of the client with the given configuration.</summary>
      [global::System.CodeDom.Compiler.GeneratedCode("grpc_csharp_plugin", null)]
      protected override QuarantineServiceClient NewInstance(ClientBaseConfiguration configuration)
      {
        return new QuarantineServiceClient(configuration);
      }
    }
  }
}
