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
  /// A Thrift struct with five fields, IDs 1 to 5. Read fills the properties from a protocol, and
  /// Write emits them in ID order, each tagged with its Thrift type.
  /// </summary>
  [Serializable]
  public class DSPConfiguration : TBase
  {

    public int Id { get; set; }

    public int SchemaId { get; set; }

    public string Name { get; set; }

    public List<InputChannel> InputChannels { get; set; }

    public List<int> GroupIds { get; set; }

    /// <summary>
    /// Leaves every property at its default, so InputChannels and GroupIds stay null until they are
    /// set or read in; Write reads their Count and so needs both lists present.
    /// </summary>
    public DSPConfiguration() {
    }

    public DSPConfiguration(int id, int schemaId, string name, List<InputChannel> inputChannels, List<int> groupIds) : this() {
      this.Id = id;
      this.SchemaId = schemaId;
      this.Name = name;
      this.InputChannels = inputChannels;
      this.GroupIds = groupIds;
    }

    /// <summary>
    /// Fields are accepted in any order until a Stop field arrives; an isset flag is raised only
    /// when its field came with the expected wire type.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_Id = false;
      bool isset_SchemaId = false;
      bool isset_Name = false;
      bool isset_InputChannels = false;
      bool isset_GroupIds = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        // A field whose ID is unknown or whose type does not match is consumed with Skip, so the
        // stream stays aligned but nothing is stored.
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        switch (field.ID)
        {
          case 1:
            if (field.Type == TType.I32) {
              Id = iprot.ReadI32();
              isset_Id = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.I32) {
              SchemaId = iprot.ReadI32();
              isset_SchemaId = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
              isset_Name = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.List) {
              {
                // Each read starts a fresh list, so if field ID 4 appears twice, the second list
                // replaces the first instead of extending it.
                InputChannels = new List<InputChannel>();
                // The list header gives the element count; each InputChannel then reads its own
                // nested struct from the same protocol.
                TList _list1 = iprot.ReadListBegin();
                for( int _i1 = 0; _i1 < _list1.Count; ++_i1)
                {
                  InputChannel _elem1;
                  _elem1 = new InputChannel();
                  _elem1.Read(iprot);
                  InputChannels.Add(_elem1);
                }
                iprot.ReadListEnd();
              }
              isset_InputChannels = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 5:
            if (field.Type == TType.List) {
              {
                // As with InputChannels, a repeated field ID 5 replaces the earlier list.
                GroupIds = new List<int>();
                TList _list2 = iprot.ReadListBegin();
                for( int _i2 = 0; _i2 < _list2.Count; ++_i2)
                {
                  int _elem2 = 0;
                  _elem2 = iprot.ReadI32();
                  GroupIds.Add(_elem2);
                }
                iprot.ReadListEnd();
              }
              isset_GroupIds = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        // Field end is read for every field, whether it was stored, skipped for a wrong type or
        // skipped as unknown.
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // All five fields are required. A field that was absent, or skipped for a wrong type, raises
      // INVALID_DATA here, after the other properties have already been assigned.
      if (!isset_Id)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_SchemaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Name)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_InputChannels)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_GroupIds)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// Writes all five fields every time, in ID order, then a Stop marker so that a reader's field
    /// loop ends.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("DSPConfiguration");
      oprot.WriteStructBegin(struc);
      // One TField object is reused, with its name, type and ID overwritten before each field is
      // begun.
      TField field = new TField();
      field.Name = "Id";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Id);
      oprot.WriteFieldEnd();
      field.Name = "SchemaId";
      field.Type = TType.I32;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(SchemaId);
      oprot.WriteFieldEnd();
      field.Name = "Name";
      field.Type = TType.String;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      field.Name = "InputChannels";
      field.Type = TType.List;
      field.ID = 4;
      oprot.WriteFieldBegin(field);
      {
        // The header declares Struct elements and the count, which tells a reader how many
        // InputChannel structs follow.
        oprot.WriteListBegin(new TList(TType.Struct, InputChannels.Count));
        foreach (InputChannel _iter3 in InputChannels)
        {
          _iter3.Write(oprot);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      field.Name = "GroupIds";
      field.Type = TType.List;
      field.ID = 5;
      oprot.WriteFieldBegin(field);
      {
        // The header declares I32 elements, so each group ID follows as a plain 32-bit integer.
        oprot.WriteListBegin(new TList(TType.I32, GroupIds.Count));
        foreach (int _iter4 in GroupIds)
        {
          oprot.WriteI32(_iter4);
        }
        oprot.WriteListEnd();
      }
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
