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
  /// Reply payload of GetServerInfo: a name string, a version string and the id of the active
  /// schema, all three required on read.
  /// </summary>
  [Serializable]
  public class ServerInfo : TBase
  {

    public string Name { get; set; }

    public string Version { get; set; }

    public int ActiveSchemaId { get; set; }

    public ServerInfo() {
    }

    /// <summary>
    /// Each field is accepted only with its expected type: String, String and I32. A field of
    /// another type is skipped and its flag stays false, so the matching required check afterward
    /// throws INVALID_DATA.
    /// </summary>
    public void Read (TProtocol iprot)
    {
      bool isset_Name = false;
      bool isset_Version = false;
      bool isset_ActiveSchemaId = false;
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
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
              isset_Name = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 2:
            if (field.Type == TType.String) {
              Version = iprot.ReadString();
              isset_Version = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              ActiveSchemaId = iprot.ReadI32();
              isset_ActiveSchemaId = true;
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
      // The checks run in field order, so if several fields are missing the exception is raised at
      // Name. The exception carries no field name either way.
      if (!isset_Name)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Version)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_ActiveSchemaId)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    /// <summary>
    /// All three fields are always written in ID order, with no presence check. An ActiveSchemaId
    /// that was never assigned goes out as 0, the int default.
    /// </summary>
    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("ServerInfo");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "Name";
      field.Type = TType.String;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      field.Name = "Version";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Version);
      oprot.WriteFieldEnd();
      field.Name = "ActiveSchemaId";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(ActiveSchemaId);
      oprot.WriteFieldEnd();
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
