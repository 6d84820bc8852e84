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
  /// Holds a set of FIR limits: SampleRate, the ValidTapCounts list, UnitTapValue and
  /// AbsMaxTapValue. All four are required when reading.
  /// </summary>
  [Serializable]
  public class FIRLimits : TBase
  {

    public double SampleRate { get; set; }

    /// <summary>
    /// The elements are plain integers, not structs. They are read and written one by one with
    /// ReadI32 and WriteI32 instead of nested Read and Write calls.
    /// </summary>
    public List<int> ValidTapCounts { get; set; }

    public double UnitTapValue { get; set; }

    public double AbsMaxTapValue { get; set; }

    public FIRLimits() {
    }

    public void Read (TProtocol iprot)
    {
      // There are four required flags because a double's value cannot show whether it arrived: 0.0
      // is both the default and a possible value.
      bool isset_SampleRate = false;
      bool isset_ValidTapCounts = false;
      bool isset_UnitTapValue = false;
      bool isset_AbsMaxTapValue = false;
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
            if (field.Type == TType.Double) {
              SampleRate = iprot.ReadDouble();
              isset_SampleRate = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                // The list is replaced on each read. Duplicates and the sender's order are kept as
                // they are.
                ValidTapCounts = new List<int>();
                TList _list1 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  int _elem1 = 0;
                  // Each element is read as a bare I32 with no field header of its own, matching
                  // the I32 element type that Write declares in the list header.
                  _elem1 = iprot.ReadI32();
                  ValidTapCounts.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              isset_ValidTapCounts = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.Double) {
              UnitTapValue = iprot.ReadDouble();
              isset_UnitTapValue = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.Double) {
              AbsMaxTapValue = iprot.ReadDouble();
              isset_AbsMaxTapValue = true;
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
      // All four checks run only after ReadStructEnd. The first missing field in the order 1, 2,
      // 3, 4 decides which check throws, though every check throws the same INVALID_DATA.
      if (!isset_SampleRate)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_ValidTapCounts)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_UnitTapValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_AbsMaxTapValue)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("FIRLimits");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "SampleRate";
      field.Type = TType.Double;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(SampleRate);
      oprot.WriteFieldEnd();
      field.Name = "ValidTapCounts";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        // An empty ValidTapCounts writes a header with count 0 and no elements, which Read still
        // accepts as present.
        oprot.WriteListBegin(new TList(TType.I32, ValidTapCounts.Count));
        foreach (int _iter2 in ValidTapCounts)
        {
          oprot.WriteI32(_iter2);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // Fields 3 and 4 are written after the list, in ID order. Read accepts fields in any order,
      // so this order is not needed for reading them back.
      field.Name = "UnitTapValue";
      field.Type = TType.Double;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(UnitTapValue);
      oprot.WriteFieldEnd();
      field.Name = "AbsMaxTapValue";
      field.Type = TType.Double;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      oprot.WriteDouble(AbsMaxTapValue);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
