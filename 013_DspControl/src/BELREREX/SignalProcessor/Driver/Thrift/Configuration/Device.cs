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
  /// Holds one device entry for the wire. Read and Write convert it to and from any TProtocol. Id,
  /// Name and Type are required when reading, and ParentDeviceId is sent only when its presence
  /// flag is set.
  /// </summary>
  [Serializable]
  public class Device : TBase
  {

    public int Id { get; set; }

    public string Name { get; set; }

    public DeviceType Type { get; set; }

    /// <summary>
    /// Backing field for the optional field 4. Access it through ParentDeviceId so the presence
    /// flag stays in step with the value.
    /// </summary>
    private int _ParentDeviceId;

    public int ParentDeviceId
    {
      get
      {
        return _ParentDeviceId;
      }
      set
      {
        // Any assignment, including 0, marks the field as present, so Write will then emit it.
        // Nothing here clears the flag, but __isset is a public field that callers can reset
        // directly.
        __isset.ParentDeviceId = true;
        this._ParentDeviceId = value;
      }
    }

    /// <summary>
    /// Presence flags cover only the optional fields, because Write always emits the required ones.
    /// </summary>
    public Isset __isset;
    [Serializable]
    public struct Isset {
      public bool ParentDeviceId;
    }

    public Device() {
    }

    /// <summary>
    /// Fills only the three required fields. ParentDeviceId stays unset, so a device built this way
    /// is written without field 4.
    /// </summary>
    public Device(int id, string name, DeviceType type) : this() {
      this.Id = id;
      this.Name = name;
      this.Type = type;
    }

    public void Read (TProtocol iprot)
    {
      // These local flags record which required fields arrived. They are checked only after the
      // whole struct has been consumed, so the stream stays aligned even when a check fails.
      bool isset_Id = false;
      bool isset_Name = false;
      bool isset_Type = false;
      TField field;
      iprot.ReadStructBegin();
      while (true)
      {
        field = iprot.ReadFieldBegin();
        if (field.Type == TType.Stop) { 
          break;
        }
        // Fields are matched by numeric ID, not by name, and may arrive in any order before Stop.
        // A known ID with an unexpected wire type is skipped, which leaves its required flag
        // false.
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
            if (field.Type == TType.String) {
              Name = iprot.ReadString();
              isset_Name = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 3:
            if (field.Type == TType.I32) {
              // The integer is cast without a range check, so a number outside the declared
              // DeviceType members still becomes a DeviceType holding that number.
              Type = (DeviceType)iprot.ReadI32();
              isset_Type = true;
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          case 4:
            if (field.Type == TType.I32) {
              // Set through the property so __isset.ParentDeviceId becomes true, and a device that
              // is read and then written again keeps field 4. It is not checked after the loop
              // because it is optional.
              ParentDeviceId = iprot.ReadI32();
            } else { 
              TProtocolUtil.Skip(iprot, field.Type);
            }
            break;
          default: 
            // Unknown IDs are skipped, so data from a sender with extra fields can still be read.
            TProtocolUtil.Skip(iprot, field.Type);
            break;
        }
        iprot.ReadFieldEnd();
      }
      iprot.ReadStructEnd();
      // Example: a stream carrying fields 1 and 3 but not 2 ends the loop normally, then throws
      // INVALID_DATA at the Name check.
      if (!isset_Id)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Name)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
      if (!isset_Type)
        throw new TProtocolException(TProtocolException.INVALID_DATA);
    }

    public void Write(TProtocol oprot) {
      TStruct struc = new TStruct("Device");
      oprot.WriteStructBegin(struc);
      TField field = new TField();
      field.Name = "Id";
      field.Type = TType.I32;
      field.ID = 1;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32(Id);
      oprot.WriteFieldEnd();
      field.Name = "Name";
      field.Type = TType.String;
      field.ID = 2;
      oprot.WriteFieldBegin(field);
      oprot.WriteString(Name);
      oprot.WriteFieldEnd();
      field.Name = "Type";
      field.Type = TType.I32;
      field.ID = 3;
      oprot.WriteFieldBegin(field);
      oprot.WriteI32((int)Type);
      oprot.WriteFieldEnd();
      // When the field was never assigned it is left out entirely, so the reader sees no field 4
      // rather than a 0.
      if (__isset.ParentDeviceId) {
        field.Name = "ParentDeviceId";
        field.Type = TType.I32;
        field.ID = 4;
        oprot.WriteFieldBegin(field);
        oprot.WriteI32(ParentDeviceId);
        oprot.WriteFieldEnd();
      }
      oprot.WriteFieldStop();
      oprot.WriteStructEnd();
    }

  }

}
