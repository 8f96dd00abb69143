// Stand-in for the FDT 1.x interop (namespace Jigfdt.Fdt100), which is not here.
// It holds only the interfaces and members that the add-in and the stand-in DTMs call.
namespace Jigfdt.Fdt100
{
	public interface IDtm
	{
	}

	public interface IDtmChannel
	{
		IFdtChannelCollection GetChannels();
	}

	public interface IFdtChannelCollection
	{
		int Count { get; }
		IFdtChannel this[int index] { get; }
	}

	public interface IFdtChannel
	{
		string GetChannelPath();
	}

	public interface IFdtCommunication
	{
		bool ConnectRequest(IFdtCommunicationEvents callback, string invokeId, string protocolId, string request);
		bool DisconnectRequest(string invokeId, string request);
		bool TransactionRequest(string invokeId, string request);
	}

	public interface IFdtCommunicationEvents
	{
		void OnAbort(string communicationReference);
		void OnConnectResponse(string invokeId, string response);
		void OnDisconnectResponse(string invokeId, string response);
		void OnTransactionResponse(string invokeId, string response);
	}

	public interface IFdtChannelScan
	{
		bool CancelAction(string invokeId);
		bool ScanRequest(string invokeId, string request);
	}

	public interface IDtmHardwareIdentification
	{
		bool CancelAction(string invokeId);
		bool ScanHardwareRequest(string invokeId, string request);
	}

	public interface IFdtChannelSubTopology
	{
		bool ScanRequest(string invokeId);
	}

	public interface IFdtChannelSubTopology2
	{
		string SetChildrenAdresses(string devicelist);
	}

	public interface IDtmParameter
	{
		string GetParameters(string parameterPath);
		bool SetParameters(string parameterPath, string xmlDocument);
	}
}
