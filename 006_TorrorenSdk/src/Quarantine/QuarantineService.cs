/*
 * Gives the client a blocking call and an asynchronous call for each of the five quarantine RPCs,
 * each in two overloads. The overload taking headers, deadline and a cancellation token packs them
 * into a CallOptions and forwards to the CallOptions overload. That overload passes the request
 * and the shared static Method descriptor to the inherited CallInvoker, with a null host, so the
 * invoker's default target is used.
 */
using System;
using System.Threading;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Torroren.Sdk.Quarantine;
using Torroren.Sdk.Common; 

namespace Torroren.Sdk.Quarantine;

public static partial class QuarantineService
{
	public partial class QuarantineServiceClient : ClientBase<QuarantineServiceClient>
	{
		/// <summary>
		/// A null header set adds no extra metadata, a null deadline sets no time limit, and the
		/// default token never cancels.
		/// </summary>
		public virtual Empty RestoreFromQuarantine(RestoreRequest request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return RestoreFromQuarantine(request, new CallOptions(headers, deadline, cancellationToken));
		}

		/// <summary>
		/// Blocks the calling thread until the reply arrives. A non-OK status is thrown as an
		/// RpcException rather than returned.
		/// </summary>
		public virtual Empty RestoreFromQuarantine(RestoreRequest request, CallOptions options)
		{
			return CallInvoker.BlockingUnaryCall(__Method_RestoreFromQuarantine, null, options, request);
		}

		/// <summary>
		/// Returns without waiting. The reply, or an RpcException on failure, comes when the
		/// returned AsyncUnaryCall is awaited.
		/// </summary>
		public virtual AsyncUnaryCall<Empty> RestoreFromQuarantineAsync(RestoreRequest request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return RestoreFromQuarantineAsync(request, new CallOptions(headers, deadline, cancellationToken));
		}
		/// <summary>
		/// Uses the same Method descriptor as the blocking overload, so both reach the same server
		/// handler through the same marshallers.
		/// </summary>
		public virtual AsyncUnaryCall<Empty> RestoreFromQuarantineAsync(RestoreRequest request, CallOptions options)
		{
			return CallInvoker.AsyncUnaryCall(__Method_RestoreFromQuarantine, null, options, request);
		}


		/// <summary>
		/// Follows the same pattern as RestoreFromQuarantine, but takes a RestoreLocationRequest
		/// and is routed to the RestoreLocationFromQuarantine method.
		/// </summary>
		public virtual Empty RestoreLocationFromQuarantine(RestoreLocationRequest request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return RestoreLocationFromQuarantine(request, new CallOptions(headers, deadline, cancellationToken));
		}

		public virtual Empty RestoreLocationFromQuarantine(RestoreLocationRequest request, CallOptions options)
		{
			return CallInvoker.BlockingUnaryCall(__Method_RestoreLocationFromQuarantine, null, options, request);
		}

		public virtual AsyncUnaryCall<Empty> RestoreLocationFromQuarantineAsync(RestoreLocationRequest request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return RestoreLocationFromQuarantineAsync(request, new CallOptions(headers, deadline, cancellationToken));
		}
		public virtual AsyncUnaryCall<Empty> RestoreLocationFromQuarantineAsync(RestoreLocationRequest request, CallOptions options)
		{
			return CallInvoker.AsyncUnaryCall(__Method_RestoreLocationFromQuarantine, null, options, request);
		}


		/// <summary>
		/// The reply is Empty, so success shows only as the call finishing without an RpcException.
		/// </summary>
		public virtual Empty DeleteFromQuarantine(DeletionRequest request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return DeleteFromQuarantine(request, new CallOptions(headers, deadline, cancellationToken));
		}

		public virtual Empty DeleteFromQuarantine(DeletionRequest request, CallOptions options)
		{
			return CallInvoker.BlockingUnaryCall(__Method_DeleteFromQuarantine, null, options, request);
		}

		public virtual AsyncUnaryCall<Empty> DeleteFromQuarantineAsync(DeletionRequest request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return DeleteFromQuarantineAsync(request, new CallOptions(headers, deadline, cancellationToken));
		}
		public virtual AsyncUnaryCall<Empty> DeleteFromQuarantineAsync(DeletionRequest request, CallOptions options)
		{
			return CallInvoker.AsyncUnaryCall(__Method_DeleteFromQuarantine, null, options, request);
		}


		/// <summary>
		/// The request carries no fields, so callers pass a new Empty.
		/// </summary>
		public virtual QuarantineItemList GetQuarantineItems(Empty request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return GetQuarantineItems(request, new CallOptions(headers, deadline, cancellationToken));
		}

		public virtual QuarantineItemList GetQuarantineItems(Empty request, CallOptions options)
		{
			return CallInvoker.BlockingUnaryCall(__Method_GetQuarantineItems, null, options, request);
		}

		public virtual AsyncUnaryCall<QuarantineItemList> GetQuarantineItemsAsync(Empty request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return GetQuarantineItemsAsync(request, new CallOptions(headers, deadline, cancellationToken));
		}
		public virtual AsyncUnaryCall<QuarantineItemList> GetQuarantineItemsAsync(Empty request, CallOptions options)
		{
			return CallInvoker.AsyncUnaryCall(__Method_GetQuarantineItems, null, options, request);
		}


		/// <summary>
		/// Unlike the other four calls, this one returns a BooleanResponse, so the outcome is
		/// carried in the reply as well as in the call status.
		/// </summary>
		public virtual BooleanResponse MigrateQuarantinedItem(MigrateQuarantine request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return MigrateQuarantinedItem(request, new CallOptions(headers, deadline, cancellationToken));
		}

		public virtual BooleanResponse MigrateQuarantinedItem(MigrateQuarantine request, CallOptions options)
		{
			return CallInvoker.BlockingUnaryCall(__Method_MigrateQuarantinedItem, null, options, request);
		}

		public virtual AsyncUnaryCall<BooleanResponse> MigrateQuarantinedItemAsync(MigrateQuarantine request, Metadata? headers = null, DateTime? deadline = null, CancellationToken cancellationToken = default)
		{
			return MigrateQuarantinedItemAsync(request, new CallOptions(headers, deadline, cancellationToken));
		}
		/// <summary>
		/// A test double can override just the CallOptions overloads, because the
		/// header-and-deadline overloads of each call go through them with a virtual call.
		/// </summary>
		public virtual AsyncUnaryCall<BooleanResponse> MigrateQuarantinedItemAsync(MigrateQuarantine request, CallOptions options)
		{
			return CallInvoker.AsyncUnaryCall(__Method_MigrateQuarantinedItem, null, options, request);
		}
	}
}
