/*
 * Stand-in for the signal-processor driver host: the server half of the generated ThriftService
 * (what a Thrift compiler emits as ThriftService.Processor). Reads one call, runs it on the
 * DriverService and writes the reply: the result, the OperationFailed it raised, or a
 * TApplicationException for an unknown call or an internal failure.
 */
using System;
using BELREREX.SignalProcessor.Driver.Thrift;
using Thrift;
using Thrift.Protocol;

namespace DspServer
{
    /// <summary>
    /// Handles one Thrift message per Process call. The message name picks an args struct and a
    /// closure; the args are read and the message ended before the closure runs. The result struct
    /// is then written as a Reply with the caller's sequence id. Only the two Set calls turn
    /// OperationFailed into the result's Failed field, and any other exception from a call becomes
    /// an InternalError carrying that exception's message.
    /// </summary>
    public sealed class DriverProcessor
    {
        private readonly DriverService service;

        public DriverProcessor(DriverService service)
        {
            this.service = service;
        }

        public void Process(TProtocol iprot, TProtocol oprot)
        {
            TMessage msg = iprot.ReadMessageBegin();
            TBase args;
            Func<TBase> call;
            switch (msg.Name)
            {
                case "GetSchemas":
                    args = new ThriftService.GetSchemas_args();
                    call = () => new ThriftService.GetSchemas_result { Success = service.GetSchemas() };
                    break;
                case "GetConfiguration":
                    args = new ThriftService.GetConfiguration_args();
                    call = () => new ThriftService.GetConfiguration_result { Success = service.GetConfiguration() };
                    break;
                case "GetServerInfo":
                    args = new ThriftService.GetServerInfo_args();
                    call = () => new ThriftService.GetServerInfo_result { Success = service.GetServerInfo() };
                    break;
                case "SetConfiguration":
                    var setConfiguration = new ThriftService.SetConfiguration_args();
                    args = setConfiguration;
                    call = () =>
                    {
                        var result = new ThriftService.SetConfiguration_result();
                        try
                        {
                            service.SetConfiguration(setConfiguration.Configuration);
                        }
                        catch (OperationFailed failed)
                        {
                            result.Failed = failed;
                        }
                        return result;
                    };
                    break;
                case "SetActiveSchema":
                    var setActiveSchema = new ThriftService.SetActiveSchema_args();
                    args = setActiveSchema;
                    call = () =>
                    {
                        var result = new ThriftService.SetActiveSchema_result();
                        try
                        {
                            service.SetActiveSchema(setActiveSchema.SchemaId);
                        }
                        catch (OperationFailed failed)
                        {
                            result.Failed = failed;
                        }
                        return result;
                    };
                    break;
                default:
                    TProtocolUtil.Skip(iprot, TType.Struct);
                    iprot.ReadMessageEnd();
                    Fail(oprot, msg, new TApplicationException(
                        TApplicationException.ExceptionType.UnknownMethod, "Invalid method name: '" + msg.Name + "'"));
                    return;
            }

            args.Read(iprot);
            iprot.ReadMessageEnd();
            TBase reply;
            try
            {
                reply = call();
            }
            catch (Exception e)
            {
                Fail(oprot, msg, new TApplicationException(TApplicationException.ExceptionType.InternalError, e.Message));
                return;
            }
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Reply, msg.SeqID));
            reply.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
        }

        private static void Fail(TProtocol oprot, TMessage msg, TApplicationException error)
        {
            oprot.WriteMessageBegin(new TMessage(msg.Name, TMessageType.Exception, msg.SeqID));
            error.Write(oprot);
            oprot.WriteMessageEnd();
            oprot.Transport.Flush();
        }
    }
}
