/*
 * Holds one FIR filter's settings and moves them to and from a Thrift protocol stream as a struct
 * with four numbered fields. Write emits fields 1 to 4 in order and then a stop marker. Read
 * accepts the fields in any order, skips unknown or mistyped ones, and throws if any of the four
 * never arrived. Both methods work directly on the shared properties, so an object filled by Read
 * can be handed straight to Write.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Thrift.Protocol;

namespace BELREREX.SignalProcessor.Driver.Thrift.Configuration
{
	/// <summary>
	/// FIR Descriptor
	/// </summary>

  [Serializable]
	public class FIR : TBase, TAbstractBase
	{
		private int _FIRSchemaId;
		private bool _Enabled;
		/// <summary>
		/// Null on an instance made with the parameterless constructor; Write reads Taps.Count, so
		/// it must be set before writing.
		/// </summary>
		private List<double> _Taps;
		private double _SampleRate;

		public int FIRSchemaId
		{
			get
			{
				return _FIRSchemaId;
			}
			set
			{
				_FIRSchemaId = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return _Enabled;
			}
			set
			{
				_Enabled = value;
			}
		}

		/// <summary>
		/// The filter tap coefficients
		/// </summary>
		public List<double> Taps
		{
			get
			{
				return _Taps;
			}
			set
			{
				_Taps = value;
			}
		}

		public double SampleRate
		{
			get
			{
				return _SampleRate;
			}
			set
			{
				_SampleRate = value;
			}
		}

		public FIR()
		{
		}

		/// <summary>
		/// The Taps argument is stored by reference, so later changes to the caller's list show up
		/// in this object.
		/// </summary>
		public FIR(int FIRSchemaId, bool Enabled, List<double> Taps, double SampleRate) : this()
		{
			this.FIRSchemaId = FIRSchemaId;
			this.Enabled = Enabled;
			this.Taps = Taps;
			this.SampleRate = SampleRate;
		}

		public void Read(TProtocol iprot)
		{
			bool isset_FIRSchemaId = false;
			bool isset_Enabled = false;
			bool isset_Taps = false;
			bool isset_SampleRate = false;
			TField field;
			iprot.ReadStructBegin();
			// Reads fields until the Stop marker; a known ID whose wire type differs from the
			// expected one is skipped, leaving its isset flag false.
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
							FIRSchemaId = iprot.ReadI32();
							isset_FIRSchemaId = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 2:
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
								// A fresh list replaces any existing Taps, so reading into a
								// reused object never appends to old coefficients; a list header
								// with Count 3 yields exactly three doubles.
								Taps = new List<double>();
								TList _list46 = iprot.ReadListBegin();
								for( int _i47 = 0; _i47 < _list46.Count; ++_i47)
								{
									double _elem48 = 0;
									_elem48 = iprot.ReadDouble();
									Taps.Add(_elem48);
								}
								iprot.ReadListEnd();
							}
							isset_Taps = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					case 4:
						if (field.Type == TType.Double) {
							SampleRate = iprot.ReadDouble();
							isset_SampleRate = true;
						} else { 
							TProtocolUtil.Skip(iprot, field.Type);
						}
						break;
					// Fields with IDs other than 1 to 4 are skipped, so extra fields in the stream
					// do not stop the read.
					default: 
						TProtocolUtil.Skip(iprot, field.Type);
						break;
				}
				iprot.ReadFieldEnd();
			}
			iprot.ReadStructEnd();
			// All four fields are required; a missing one throws INVALID_DATA only after the whole
			// struct is consumed, and values already read stay set on this object.
			if (!isset_FIRSchemaId)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_Enabled)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_Taps)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
			if (!isset_SampleRate)
				throw new TProtocolException(TProtocolException.INVALID_DATA);
		}

		public void Write(TProtocol oprot) {
			TStruct struc = new TStruct("FIR");
			oprot.WriteStructBegin(struc);
			// One TField instance is reused, with its name, type and ID changed before each field.
			TField field = new TField();
			field.Name = "FIRSchemaId";
			field.Type = TType.I32;
			field.ID = 1;
			oprot.WriteFieldBegin(field);
			oprot.WriteI32(FIRSchemaId);
			oprot.WriteFieldEnd();
			field.Name = "Enabled";
			field.Type = TType.Bool;
			field.ID = 2;
			oprot.WriteFieldBegin(field);
			oprot.WriteBool(Enabled);
			oprot.WriteFieldEnd();
			field.Name = "Taps";
			field.Type = TType.List;
			field.ID = 3;
			oprot.WriteFieldBegin(field);
			{
				// The header carries the element type and count so Read knows how many doubles
				// follow; an empty Taps writes a count of 0.
				oprot.WriteListBegin(new TList(TType.Double, Taps.Count));
				foreach (double _iter49 in Taps)
				{
					oprot.WriteDouble(_iter49);
				}
				oprot.WriteListEnd();
			}
			oprot.WriteFieldEnd();
			field.Name = "SampleRate";
			field.Type = TType.Double;
			field.ID = 4;
			oprot.WriteFieldBegin(field);
			oprot.WriteDouble(SampleRate);
			oprot.WriteFieldEnd();
			// This marker is what ends the field loop in Read.
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}

		public override string ToString() {
			StringBuilder __sb = new StringBuilder("FIR(");
			__sb.Append("FIRSchemaId: ");
			__sb.Append(FIRSchemaId);
			__sb.Append(",Enabled: ");
			__sb.Append(Enabled);
			__sb.Append(",Taps: ");
			__sb.Append(Taps);
			__sb.Append(",SampleRate: ");
			__sb.Append(SampleRate);
			__sb.Append(")");
			return __sb.ToString();
		}

	}

}
