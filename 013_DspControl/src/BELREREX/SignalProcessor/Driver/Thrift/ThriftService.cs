/*
 * Written in the style of the generated classes beside it, from the service definition in Driver.thrift.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;
using BELREREX.SignalProcessor.Driver.Thrift.Configuration;
using BELREREX.SignalProcessor.Driver.Thrift.Schema;

namespace BELREREX.SignalProcessor.Driver.Thrift
{
  public partial class ThriftService {
    /// <summary>
    /// Sends each call as one message and waits for its reply on the same protocol; an
    /// OperationFailed in the reply is thrown, a TApplicationException as well.
    /// </summary>
    public class Client {
      /// <summary>
      /// Uses one protocol for both directions, which suits a single duplex transport.
      /// </summary>
      public Client(TProtocol prot) : this(prot, prot)
      {
      }

      /// <summary>
      /// Requests are written to oprot and replies are read from iprot, and the two may wrap
      /// separate transports.
      /// </summary>
      public Client(TProtocol iprot, TProtocol oprot)
      {
        iprot_ = iprot;
        oprot_ = oprot;
      }

      protected TProtocol iprot_;
      protected TProtocol oprot_;
      /// <summary>
      /// Stamped on every outgoing message. Nothing in this client changes it, so all calls carry
      /// the same sequence id, starting at 0. The recv methods never compare it with the id in the
      /// reply.
      /// </summary>
      protected int seqid_;

      /// <summary>
      /// A blocking call: the request is sent and flushed, then the method takes the next message
      /// on iprot_ as this call's reply. Replies are paired with requests only by order, so calls
      /// on one Client must not overlap, for example from two threads.
      /// </summary>
      public List<DSPSchema> GetSchemas()
      {
        send_GetSchemas();
        return recv_GetSchemas();
      }

      public void send_GetSchemas()
      {
        // The message header names the method the server dispatches on. An empty args struct
        // follows, since GetSchemas takes no parameters.
        oprot_.WriteMessageBegin(new TMessage("GetSchemas", TMessageType.Call, seqid_));
        GetSchemas_args args = new GetSchemas_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        // Flushing pushes the buffered request out. Without it, a buffered transport could hold
        // the request while recv waits for a reply that never comes.
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Can be called separately after send_GetSchemas, but replies must be read in the same order
      /// the requests were sent.
      /// </summary>
      public List<DSPSchema> recv_GetSchemas()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        // An Exception message carries a TApplicationException in place of a result struct. The
        // message is closed before throwing, so the stream is left at the start of the next
        // message.
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetSchemas_result result = new GetSchemas_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        // Success is flagged only when field 0 arrived as a list, and an empty list still counts
        // as success. A reply without field 0, or with another type there, ends in MissingResult.
        if (result.__isset.Success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetSchemas failed: unknown result");
      }

      /// <summary>
      /// Same send-then-receive pairing as GetSchemas, returning the SystemConfiguration struct
      /// from field 0 of the reply.
      /// </summary>
      public SystemConfiguration GetConfiguration()
      {
        send_GetConfiguration();
        return recv_GetConfiguration();
      }

      public void send_GetConfiguration()
      {
        oprot_.WriteMessageBegin(new TMessage("GetConfiguration", TMessageType.Call, seqid_));
        GetConfiguration_args args = new GetConfiguration_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// A reply whose field 0 has the wrong type is handled exactly like a reply without field 0:
      /// both throw MissingResult.
      /// </summary>
      public SystemConfiguration recv_GetConfiguration()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetConfiguration_result result = new GetConfiguration_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.Success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetConfiguration failed: unknown result");
      }

      /// <summary>
      /// Returns the server's name, version and active schema id. Like the other getters it
      /// declares no exception, so any failure comes back as a TApplicationException.
      /// </summary>
      public ServerInfo GetServerInfo()
      {
        send_GetServerInfo();
        return recv_GetServerInfo();
      }

      public void send_GetServerInfo()
      {
        oprot_.WriteMessageBegin(new TMessage("GetServerInfo", TMessageType.Call, seqid_));
        GetServerInfo_args args = new GetServerInfo_args();
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      public ServerInfo recv_GetServerInfo()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        GetServerInfo_result result = new GetServerInfo_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.Success) {
          return result.Success;
        }
        throw new TApplicationException(TApplicationException.ExceptionType.MissingResult, "GetServerInfo failed: unknown result");
      }

      /// <summary>
      /// Returns normally only when the reply carries no Failed field. A server-side failure
      /// surfaces as the OperationFailed read from the reply.
      /// </summary>
      public void SetConfiguration(SystemConfiguration configuration)
      {
        send_SetConfiguration(configuration);
        recv_SetConfiguration();
      }

      public void send_SetConfiguration(SystemConfiguration configuration)
      {
        oprot_.WriteMessageBegin(new TMessage("SetConfiguration", TMessageType.Call, seqid_));
        SetConfiguration_args args = new SetConfiguration_args();
        // The setter flags the argument as present, but SetConfiguration_args.Write still leaves a
        // null configuration out of the request.
        args.Configuration = configuration;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// A void call has no Success field to check, so an empty result struct means the operation
      /// succeeded.
      /// </summary>
      public void recv_SetConfiguration()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetConfiguration_result result = new SetConfiguration_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.Failed) {
          // OperationFailed is thrown exactly as read, so it must derive from Exception. Its
          // contents come from the server.
          throw result.Failed;
        }
        return;
      }

      /// <summary>
      /// The schema id is sent as given. This client does not check it against the ids returned by
      /// GetSchemas.
      /// </summary>
      public void SetActiveSchema(int schemaId)
      {
        send_SetActiveSchema(schemaId);
        recv_SetActiveSchema();
      }

      public void send_SetActiveSchema(int schemaId)
      {
        oprot_.WriteMessageBegin(new TMessage("SetActiveSchema", TMessageType.Call, seqid_));
        SetActiveSchema_args args = new SetActiveSchema_args();
        // The setter is the only way to set the id, and it raises __isset.SchemaId. The field is
        // therefore written even when the id is 0.
        args.SchemaId = schemaId;
        args.Write(oprot_);
        oprot_.WriteMessageEnd();
        oprot_.Transport.Flush();
      }

      /// <summary>
      /// Reads the reply in three stages: message header, result struct, message end.
      /// ReadMessageEnd runs before Failed is inspected, so the stream is already at the next
      /// message when the exception propagates.
      /// </summary>
      public void recv_SetActiveSchema()
      {
        TMessage msg = iprot_.ReadMessageBegin();
        if (msg.Type == TMessageType.Exception) {
          TApplicationException x = TApplicationException.Read(iprot_);
          iprot_.ReadMessageEnd();
          throw x;
        }
        SetActiveSchema_result result = new SetActiveSchema_result();
        result.Read(iprot_);
        iprot_.ReadMessageEnd();
        if (result.__isset.Failed) {
          throw result.Failed;
        }
        return;
      }

    }

    /// <summary>
    /// Argument struct for a call with no parameters. Read skips whatever fields arrive, and Write
    /// emits only the stop marker.
    /// </summary>
    [Serializable]
    public class GetSchemas_args : TBase
    {

      public GetSchemas_args() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("GetSchemas_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Result struct for GetSchemas, with the returned list in field 0. There is no exception
    /// field, so failures arrive as TApplicationException messages instead.
    /// </summary>
    [Serializable]
    public class GetSchemas_result : TBase
    {

      private List<DSPSchema> _Success;

      /// <summary>
      /// Setting Success, even to null, raises the flag that recv_GetSchemas tests.
      /// </summary>
      public List<DSPSchema> Success
      {
        get
        {
          return _Success;
        }
        set
        {
          __isset.Success = true;
          this._Success = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool Success;
      }

      public GetSchemas_result() {
      }

      /// <summary>
      /// Read does not clear __isset first, so a reused instance keeps the flags from an earlier
      /// read. The client always creates a fresh instance.
      /// </summary>
      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == TType.List) {
                {
                  Success = new List<DSPSchema>();
                  TList _list1 = iprot.ReadListBegin();
                  for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                  {
                    DSPSchema _elem1;
                    _elem1 = new DSPSchema();
                    _elem1.Read(iprot);
                    Success.Add(_elem1);
                  }
                  iprot.ReadListEnd();
                }
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("GetSchemas_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Written only when the value is non-null and flagged. Otherwise the struct holds just the
        // stop marker, which the client reports as MissingResult.
        if (this.Success != null && __isset.Success) {
          field.Name = "Success";
          field.Type = TType.List;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          {
            oprot.WriteListBegin(new TList(TType.Struct, Success.Count));
            foreach (DSPSchema _iter2 in Success)
            {
              _iter2.Write(oprot);
            }
            oprot.WriteListEnd();
          }
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// A no-parameter argument struct, handled like GetSchemas_args.
    /// </summary>
    [Serializable]
    public class GetConfiguration_args : TBase
    {

      public GetConfiguration_args() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("GetConfiguration_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Field 0 holds the returned SystemConfiguration, which is read by SystemConfiguration's own
    /// Read.
    /// </summary>
    [Serializable]
    public class GetConfiguration_result : TBase
    {

      private SystemConfiguration _Success;

      public SystemConfiguration Success
      {
        get
        {
          return _Success;
        }
        set
        {
          __isset.Success = true;
          this._Success = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool Success;
      }

      public GetConfiguration_result() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              // A field 0 of any type other than Struct is skipped and leaves Success unflagged.
              if (field.Type == TType.Struct) {
                Success = new SystemConfiguration();
                Success.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("GetConfiguration_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.Success != null && __isset.Success) {
          field.Name = "Success";
          field.Type = TType.Struct;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          Success.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// A no-parameter argument struct, handled like GetSchemas_args.
    /// </summary>
    [Serializable]
    public class GetServerInfo_args : TBase
    {

      public GetServerInfo_args() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("GetServerInfo_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Field 0 holds a ServerInfo, whose Read throws INVALID_DATA if any of its three fields is
    /// absent. A partial server info therefore fails inside recv_GetServerInfo instead of being
    /// returned.
    /// </summary>
    [Serializable]
    public class GetServerInfo_result : TBase
    {

      private ServerInfo _Success;

      public ServerInfo Success
      {
        get
        {
          return _Success;
        }
        set
        {
          __isset.Success = true;
          this._Success = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool Success;
      }

      public GetServerInfo_result() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 0:
              if (field.Type == TType.Struct) {
                Success = new ServerInfo();
                Success.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("GetServerInfo_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.Success != null && __isset.Success) {
          field.Name = "Success";
          field.Type = TType.Struct;
          field.ID = 0;
          oprot.WriteFieldBegin(field);
          Success.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Carries the configuration for SetConfiguration in field 1. Read does not require the field,
    /// so a request without it leaves Configuration null.
    /// </summary>
    [Serializable]
    public class SetConfiguration_args : TBase
    {

      private SystemConfiguration _Configuration;

      public SystemConfiguration Configuration
      {
        get
        {
          return _Configuration;
        }
        set
        {
          __isset.Configuration = true;
          this._Configuration = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool Configuration;
      }

      public SetConfiguration_args() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                Configuration = new SystemConfiguration();
                Configuration.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("SetConfiguration_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // A null value is left out of the request even though assigning it raised the flag.
        if (Configuration != null && __isset.Configuration) {
          field.Name = "Configuration";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Configuration.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Field 1 carries the declared OperationFailed. There is no success field because the call
    /// returns nothing.
    /// </summary>
    [Serializable]
    public class SetConfiguration_result : TBase
    {

      private OperationFailed _Failed;

      public OperationFailed Failed
      {
        get
        {
          return _Failed;
        }
        set
        {
          __isset.Failed = true;
          this._Failed = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool Failed;
      }

      public SetConfiguration_result() {
      }

      /// <summary>
      /// A field 1 of any type other than Struct is skipped, so Failed stays unflagged and the
      /// client reports the call as successful.
      /// </summary>
      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                Failed = new OperationFailed();
                Failed.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("SetConfiguration_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.Failed != null && __isset.Failed) {
          field.Name = "Failed";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Failed.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Carries the schema id in field 1. Because an int cannot be null, presence is tracked only by
    /// __isset.
    /// </summary>
    [Serializable]
    public class SetActiveSchema_args : TBase
    {

      private int _SchemaId;

      public int SchemaId
      {
        get
        {
          return _SchemaId;
        }
        set
        {
          __isset.SchemaId = true;
          this._SchemaId = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool SchemaId;
      }

      public SetActiveSchema_args() {
      }

      /// <summary>
      /// Read goes through the setter, so a field 1 of type I32 raises the flag. A mistyped field 1
      /// is skipped, leaving the id at 0 and unflagged.
      /// </summary>
      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.I32) {
                SchemaId = iprot.ReadI32();
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("SetActiveSchema_args");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        // Without the flag the field is omitted entirely, and the struct holds only the stop
        // marker.
        if (__isset.SchemaId) {
          field.Name = "SchemaId";
          field.Type = TType.I32;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          oprot.WriteI32(SchemaId);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

    /// <summary>
    /// Same shape as SetConfiguration_result: field 1 holds an OperationFailed, and its flag is
    /// what recv_SetActiveSchema checks.
    /// </summary>
    [Serializable]
    public class SetActiveSchema_result : TBase
    {

      private OperationFailed _Failed;

      public OperationFailed Failed
      {
        get
        {
          return _Failed;
        }
        set
        {
          __isset.Failed = true;
          this._Failed = value;
        }
      }

      public Isset __isset;
      [Serializable]
      public struct Isset {
        public bool Failed;
      }

      public SetActiveSchema_result() {
      }

      public void Read (TProtocol iprot)
      {
        TField field;
        iprot.ReadStructBegin();
        while (true)
        {
          field = iprot.ReadFieldBegin();
          if (field.Type == TType.Stop) { 
            break;
          }
          switch (field.ID)
          {
            case 1:
              if (field.Type == TType.Struct) {
                Failed = new OperationFailed();
                Failed.Read(iprot);
              } else { 
                TProtocolUtil.Skip(iprot, field.Type);
              }
              break;
            default: 
              TProtocolUtil.Skip(iprot, field.Type);
              break;
          }
          iprot.ReadFieldEnd();
        }
        iprot.ReadStructEnd();
      }

      public void Write(TProtocol oprot) {
        TStruct struc = new TStruct("SetActiveSchema_result");
        oprot.WriteStructBegin(struc);
        TField field = new TField();
        if (this.Failed != null && __isset.Failed) {
          field.Name = "Failed";
          field.Type = TType.Struct;
          field.ID = 1;
          oprot.WriteFieldBegin(field);
          Failed.Write(oprot);
          oprot.WriteFieldEnd();
        }
        oprot.WriteFieldStop();
        oprot.WriteStructEnd();
      }

    }

  }

}
