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

namespace BELREREX.SignalProcessor.Driver.Thrift
{
  /// <summary>
  /// An error struct that is also a TException, so it can be read from a protocol and then thrown
  /// like any other exception. ErrorType and Details are both required when reading.
  /// </summary>
  [Serializable]
  public class OperationFailed : TException, TBase
  {

    public Error ErrorType { get; set; }

    public string Details { get; set; }

    public OperationFailed() {
    }

    /// <summary>
    /// Sets both required fields. Neither constructor passes a message to the TException base, so
    /// Details is the only text this class sets.
    /// </summary>
    public OperationFailed(Error errorType, string details) : this() {
      this.ErrorType = errorType;
      this.Details = details;
    }

    public void Read (TProtocol iprot)
    {
      bool isset_ErrorType = false;
      bool isset_Details = false;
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
              // The number is cast without a range check, so an Error value unknown to this side
              // is kept as a raw Error rather than rejected.
              ErrorType = (Error)iprot.ReadI32();
              isset_ErrorType = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Details = iprot.ReadString();
              isset_Details = true;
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
      // A missing field throws a TProtocolException from inside Read. This is separate from a
      // caller throwing the OperationFailed object itself.
      if (!isset_ErrorType)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Details)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Always writes both fields, with ErrorType sent as its integer value.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("OperationFailed");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "ErrorType";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)ErrorType);
      oprot.WriteFieldEnd();
      field.Name = "Details";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Details);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
