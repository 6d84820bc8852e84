/*
 * Written in the style of the generated classes beside it, from the service definition in Schema.thrift.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Transport;

namespace BELREREX.SignalProcessor.Driver.Thrift.Schema
{
  /// <summary>
  /// Schema for an FIR block: a list of FIRLimits entries and an availability value. Both are
  /// required when reading.
  /// </summary>
  [Serializable]
  public class FIRSchema : TBase
  {

    /// <summary>
    /// Each FIRLimits entry is a complete nested struct with its own four required fields.
    /// </summary>
    public List<FIRLimits> Limits { get; set; }

    /// <summary>
    /// Carried on the wire as its integer value.
    /// </summary>
    public Availability BlockAvailable { get; set; }

    public FIRSchema() {
    }

    public void Read (TProtocol iprot)
    {
      bool isset_Limits = false;
      bool isset_BlockAvailable = false;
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
            if (field.Type == TType.List) {
              {
                // The list is replaced on every read of field 1, and elements are added in wire
                // order.
                Limits = new List<FIRLimits>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  FIRLimits _elem1;
                  _elem1 = new FIRLimits();
                  // If any entry lacks a required field, that entry's Read throws, and this Read
                  // stops before reaching its own checks.
                  _elem1.Read(iprot);
                  Limits.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              isset_Limits = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              // The number is cast without a range check, so a value outside the declared
              // Availability members is kept as it is.
              BlockAvailable = (Availability)iprot.ReadI32();
              isset_BlockAvailable = true;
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
      // Both checks run after the struct has been consumed. An empty Limits list passes.
      if (!isset_Limits)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_BlockAvailable)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("FIRSchema");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "Limits";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // Each entry is written through its own Write, nested between the list header and
        // WriteListEnd.
        oprot.WriteListBegin(new TList(TType.Struct, Limits.Count));
        foreach (FIRLimits _iter2 in Limits)
        {
          _iter2.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "BlockAvailable";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      // Written after the list as field 2. Read takes the fields in any order.
      oprot.WriteI32((int)BlockAvailable);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
