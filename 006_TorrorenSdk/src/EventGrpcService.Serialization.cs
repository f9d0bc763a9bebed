#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using grpc = global::Grpc.Core;

namespace Torroren.Sdk {
  public static partial class EventGrpcService
  {
    /// <summary>
    /// Writes the message straight into the gRPC buffer when it can. Otherwise it falls back to a
    /// single byte array.
    /// </summary>
    static void __Helper_SerializeMessage(global::Google.Protobuf.IMessage message, grpc::SerializationContext context)
    {
      // IBufferMessage messages can write into a buffer writer without a temporary array.
      if (message is global::Google.Protobuf.IBufferMessage)
      {
        // The exact size is set before the writer is requested, so the buffer can be sized once
        // for the whole message.
        context.SetPayloadLength(message.CalculateSize());
        global::Google.Protobuf.MessageExtensions.WriteTo(message, context.GetBufferWriter());
        // Complete() ends this path. The return stops the array path below from completing a
        // second time.
        context.Complete();
        return;
      }
      // Messages without buffer support are copied into a new array and handed over in one call.
      context.Complete(global::Google.Protobuf.MessageExtensions.ToByteArray(message));
    }

    /// <summary>
    /// T needs a parameterless constructor so that an empty message can be created and then filled.
    /// </summary>
    static T __Helper_DeserializeMessage<T>(grpc::DeserializationContext context) where T : global::Google.Protobuf.IMessage<T>, new()
    {
      var message = new T();
      // PayloadAsNewBuffer returns a new array holding the payload, which is merged into the empty
      // message.
      global::Google.Protobuf.MessageExtensions.MergeFrom(message, context.PayloadAsNewBuffer());
      return message;
    }
  }
}
#endregion
