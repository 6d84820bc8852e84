/*
 * Written in the style of the generated classes beside it, from the service definition in Configuration.thrift.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace BELREREX.SignalProcessor.Driver.Thrift.Configuration
{
  /// <summary>
  /// Holds a multi-rate FIR block: a schema ID, an enabled flag and a list of FIR entries. All
  /// three are required when reading.
  /// </summary>
  [Serializable]
  public class MultiRateFIR : TBase
  {

    public int MultiRateFIRSchemaId { get; set; }

    public bool Enabled { get; set; }

    /// <summary>
    /// FIR elements are read and written by their own Read and Write methods. Their layout is not
    /// defined in this class.
    /// </summary>
    public List<FIR> FIRs { get; set; }

    public MultiRateFIR() {
    }

    /// <summary>
    /// Sets every field, so an object built this way can be written without further setup. The list
    /// is stored by reference, not copied.
    /// </summary>
    public MultiRateFIR(int multiRateFIRSchemaId, bool enabled, List<FIR> fIRs) : this() {
      this.MultiRateFIRSchemaId = multiRateFIRSchemaId;
      this.Enabled = enabled;
      this.FIRs = fIRs;
    }

    public void Read (TProtocol iprot)
    {
      // All three flags must be true after the loop. Enabled needs its own flag because false is
      // both the default and a valid value, so the value alone cannot show whether field 2
      // arrived.
      bool isset_MultiRateFIRSchemaId = false;
      bool isset_Enabled = false;
      bool isset_FIRs = false;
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
              MultiRateFIRSchemaId = iprot.ReadI32();
              isset_MultiRateFIRSchemaId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            // Example: if a sender encodes Enabled as an I32, the else branch skips the value and
            // the read then fails at the isset_Enabled check.
            if (field.Type == TType.Bool) {
              Enabled = iprot.ReadBool();
              isset_Enabled = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                // The list is replaced rather than appended to, so repeated Read calls on one
                // object do not accumulate FIRs.
                FIRs = new List<FIR>();
                TList _list1 = iprot.ReadListBegin();
                // Each iteration hands the protocol to a new FIR, which must consume exactly its
                // own struct so the next element starts in the right place.
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  FIR _elem1;
                  _elem1 = new FIR();
                  _elem1.Read(iprot);
                  FIRs.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              isset_FIRs = true;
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
      if (!isset_MultiRateFIRSchemaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Enabled)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_FIRs)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("MultiRateFIR");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "MultiRateFIRSchemaId";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(MultiRateFIRSchemaId);
      oprot.WriteFieldEnd();
      field.Name = "Enabled";
      field.Type = TType.Bool;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteBool(Enabled);
      oprot.WriteFieldEnd();
      field.Name = "FIRs";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        // The count in the header must equal the number of elements that follow. This holds as
        // long as FIRs is not modified during the loop.
        oprot.WriteListBegin(new TList(TType.Struct, FIRs.Count));
        foreach (FIR _iter2 in FIRs)
        {
          _iter2.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
