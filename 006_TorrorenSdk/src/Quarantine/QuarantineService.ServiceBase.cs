/*
 * Server-side base for the quarantine service: each of its five virtual handlers rejects the call
 * with an Unimplemented status until a subclass overrides it. The BindServiceMethod attribute
 * names QuarantineService.BindService as the method that registers these handlers.
 */
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Torroren.Sdk.Quarantine;
using Grpc.Core;
using Torroren.Sdk.Common;

namespace Torroren.Sdk.Quarantine;

public static partial class QuarantineService
{
	[BindServiceMethod(typeof(QuarantineService), "BindService")]
	public abstract partial class QuarantineServiceBase
	{
		public virtual Task<Empty> RestoreFromQuarantine(RestoreRequest request, ServerCallContext context)
		{
			// The exception is thrown directly rather than returned in a faulted Task, and the
			// gRPC server reports it to the client as status Unimplemented with an empty detail
			// string.
			throw new RpcException(new Status(StatusCode.Unimplemented, ""));
		}


		public virtual Task<Empty> RestoreLocationFromQuarantine(RestoreLocationRequest request, ServerCallContext context)
		{
			throw new RpcException(new Status(StatusCode.Unimplemented, ""));
		}


		public virtual Task<Empty> DeleteFromQuarantine(DeletionRequest request, ServerCallContext context)
		{
			throw new RpcException(new Status(StatusCode.Unimplemented, ""));
		}


		public virtual Task<QuarantineItemList> GetQuarantineItems(Empty request, ServerCallContext context)
		{
			throw new RpcException(new Status(StatusCode.Unimplemented, ""));
		}


		public virtual Task<BooleanResponse> MigrateQuarantinedItem(MigrateQuarantine request, ServerCallContext context)
		{
			throw new RpcException(new Status(StatusCode.Unimplemented, ""));
		}
	}
}
