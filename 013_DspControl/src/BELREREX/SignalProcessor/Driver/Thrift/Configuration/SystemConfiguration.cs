/*
 * Holds a system configuration as three lists (DSP configurations, groups and devices) and moves
 * it across a Thrift protocol. Read walks the incoming fields until the stop marker and fills each
 * list by letting every element read its own struct in turn. It fails if any of the three lists
 * never arrived with list type. Write emits the three lists as fields 1 to 3, followed by a stop
 * marker, which is what Read on the other side expects. Both methods expect the protocol to be
 * positioned at the start of this struct.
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
  /// All three lists are required on the wire, but here they are plain settable properties, so a
  /// default-constructed instance holds nulls until they are assigned.
  /// </summary>
  [Serializable]
  public class SystemConfiguration : TBase
  {

    public List<DSPConfiguration> DSPConfigurations { get; set; }

    public List<Group> Groups { get; set; }

    public List<Device> Devices { get; set; }

    public SystemConfiguration() {
    }

    /// <summary>
    /// Assigns the three given lists to the properties by reference, without checking them.
    /// </summary>
    public SystemConfiguration(List<DSPConfiguration> dSPConfigurations, List<Group> groups, List<Device> devices) : this() {
      this.DSPConfigurations = dSPConfigurations;
      this.Groups = groups;
      this.Devices = devices;
    }

    public void Read (TProtocol iprot)
    {
      // Each flag records that its field arrived as a list. The flags are checked only after the
      // stop marker, so the fields may arrive in any order.
      bool isset_DSPConfigurations = false;
      bool isset_Groups = false;
      bool isset_Devices = false;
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
            // A field with ID 1 but another wire type is skipped and its flag stays false, so Read
            // then fails with INVALID_DATA instead of keeping a wrongly typed value.
            if (field.Type == TType.List) {
              {
                // A fresh list is created on each occurrence, so if field 1 appears twice, the
                // later one replaces the earlier.
                DSPConfigurations = new List<DSPConfiguration>();
                TList _list0 = iprot.ReadListBegin();
                // The element count comes from the list header. Each element reads itself from the
                // same protocol, which leaves the stream at the next element.
                for( int _i1 = 0; _i1 < _list0.Count; ++_i1)
                {
                  DSPConfiguration _elem2;
                  _elem2 = new DSPConfiguration();
                  _elem2.Read(iprot);
                  DSPConfigurations.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_DSPConfigurations = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.List) {
              {
                Groups = new List<Group>();
                TList _list3 = iprot.ReadListBegin();
                for( int _i4 = 0; _i4 < _list3.Count; ++_i4)
                {
                  Group _elem5;
                  _elem5 = new Group();
                  _elem5.Read(iprot);
                  Groups.Add(_elem5);
                }
                iprot.ReadListEnd();
              }
              isset_Groups = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.List) {
              {
                Devices = new List<Device>();
                TList _list6 = iprot.ReadListBegin();
                for( int _i7 = 0; _i7 < _list6.Count; ++_i7)
                {
                  Device _elem8;
                  _elem8 = new Device();
                  _elem8.Read(iprot);
                  Devices.Add(_elem8);
                }
                iprot.ReadListEnd();
              }
              isset_Devices = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            // Unknown field IDs are skipped whole, so data that carries extra fields still reads.
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // These checks run after ReadStructEnd, so the whole struct is consumed before a missing
      // field is reported.
      if (!isset_DSPConfigurations)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Groups)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Devices)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("SystemConfiguration");
      oprot.WriteStructBegin(struc);
      // One TField is reused for all three fields; only its name, type and ID change between them.
      TField field = new TField();
      field.Name = "DSPConfigurations";
      field.Type = TType.List;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      {
        // The element type is declared as Struct and the count is written up front, so the list
        // must not change while it is being written, and a null list fails here.
        oprot.WriteListBegin(new TList(TType.Struct, DSPConfigurations.Count));
        foreach (DSPConfiguration _iter9 in DSPConfigurations)
        {
          _iter9.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "Groups";
      field.Type = TType.List;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Groups.Count));
        foreach (Group _iter10 in Groups)
        {
          _iter10.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "Devices";
      field.Type = TType.List;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      {
        oprot.WriteListBegin(new TList(TType.Struct, Devices.Count));
        foreach (Device _iter11 in Devices)
        {
          _iter11.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      // The stop marker is what ends the field loop in Read.
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

    public override string ToString() {
      StringBuilder __sb = new StringBuilder("SystemConfiguration(");
      __sb.Append("DSPConfigurations: ");
      // Append(object) uses List<T>.ToString, which gives the type name rather than the elements.
      __sb.Append(DSPConfigurations);
      __sb.Append(",Groups: ");
      __sb.Append(Groups);
      __sb.Append(",Devices: ");
      __sb.Append(Devices);
      __sb.Append(")");
      return __sb.ToString();
    }

  }

}
