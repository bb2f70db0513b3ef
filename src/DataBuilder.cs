/*
 * Reads and writes a tree of game data objects in protocol buffer format with hand-written code
 * for each type, instead of reflection. Root holds Options, TutorialData, an array of Package and
 * an array of Achievement; each Package holds Level entries, and each Level holds two Bubble
 * arrays. The ProtoBuf library first calls GetKeyImpl to turn a type into its index in knownTypes.
 * It then calls Serialize or Deserialize with that index, and these dispatch to the matching
 * static Write or Read overload. Those overloads call each other for nested messages, wrapping
 * each child in a length-delimited sub-item. The order of knownTypes and the case numbers in both
 * dispatch switches must stay in step.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// A TypeModel whose only state is the static type table, so an instance carries nothing of its own
/// between calls.
/// </summary>
public sealed class DataBuilder : ProtoBuf.Meta.TypeModel
{
	/// <summary>
	/// Nothing to initialise, since the type table is static and every Write and Read overload is
	/// static.
	/// </summary>
	public DataBuilder() {}
	/// <summary>
	/// A type's position here is its key. For example, Data.Level sits at index 2, so GetKeyImpl
	/// returns 2, and case 2 in Serialize and Deserialize handles it. Adding a type means appending
	/// it here and adding a case with the same number to both switches; reordering the table
	/// silently changes which overload each key reaches.
	/// </summary>
	static readonly Type[] knownTypes = new Type[] {
		typeof(Data.Achievement),
		typeof(Data.Bubble),
		typeof(Data.Level),
		typeof(Data.Options),
		typeof(Data.Package),
		typeof(Data.Root),
		typeof(Data.TutorialData)
	};
	/// <summary>
	/// Emits the six Achievement fields in ascending field-number order. Any field holding its
	/// default (null string or zero count) is left out entirely, so the reader cannot tell a
	/// default from a missing field.
	/// </summary>
	static void Write(Data.Achievement a, ProtoBuf.ProtoWriter b)
	{
		// Only the exact type is accepted, because only the fields declared here are written; a
		// derived instance would lose its extra data, so it throws instead. The object must be
		// non-null, and the callers in this class skip null children before getting here.
		if(a.GetType()!=typeof(Data.Achievement))ThrowUnexpectedSubtype(typeof(Data.Achievement),a.GetType());
		{
			string val = a.key;
			if(val!=null)
			{
				// The String wire type marks a length-delimited value, which is how protocol
				// buffers carries text.
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			string val = a.title;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			string val = a.successmethod;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			string val = a.successtarget;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			int val = a.successcount;
			// A zero count writes nothing. Reading into a fresh instance then yields zero again,
			// but reading into an existing object leaves its previous count in place.
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(5,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			string val = a.achievementkey;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(6,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
	}
	/// <summary>
	/// Reads fields until ReadFieldHeader returns 0, which marks the end of the message or of the
	/// enclosing sub-item. The a argument is either an existing instance to merge into or null, in
	/// which case an instance is created on demand.
	/// </summary>
	static Data.Achievement Read(Data.Achievement a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				// The instance is created only when it is first needed and is registered with the
				// reader through NoteObject. Every case repeats this step, because any field,
				// known or not, may arrive first.
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				string x0 = b.ReadString();
				// A null string from the reader leaves the current value untouched rather than
				// clearing it.
				if(x0!=null)a.key = x0;
				break;
			}
			case 2:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.title = x0;
				break;
			}
			case 3:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.successmethod = x0;
				break;
			}
			case 4:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.successtarget = x0;
				break;
			}
			case 5:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				int x0 = b.ReadInt32();
				a.successcount = x0;
				break;
			}
			case 6:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.achievementkey = x0;
				break;
			}
			// Unknown field numbers are skipped rather than rejected, so data carrying extra
			// fields still loads and the known fields are kept.
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
				b.SkipField();
				break;
			}
			}
		// An empty message still produces an instance, so this method never returns null; the
		// callers that collect children rely on that.
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Achievement(),b);
		return a;
	}
	/// <summary>
	/// Writes the five integer fields 1 to 5. A Bubble whose fields are all zero becomes an empty
	/// sub-item of length 0, and reads back as a new Bubble with the same zeros.
	/// </summary>
	static void Write(Data.Bubble a, ProtoBuf.ProtoWriter b)
	{
		if(a.GetType()!=typeof(Data.Bubble))ThrowUnexpectedSubtype(typeof(Data.Bubble),a.GetType());
		{
			int val = a.x;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.y;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.t;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.c;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.s;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(5,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
	}
	/// <summary>
	/// Same loop as the other readers. If a field number appears twice, the later value overwrites
	/// the earlier one.
	/// </summary>
	static Data.Bubble Read(Data.Bubble a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
				int x0 = b.ReadInt32();
				a.x = x0;
				break;
			}
			case 2:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
				int x0 = b.ReadInt32();
				a.y = x0;
				break;
			}
			case 3:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
				int x0 = b.ReadInt32();
				a.t = x0;
				break;
			}
			case 4:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
				int x0 = b.ReadInt32();
				a.c = x0;
				break;
			}
			case 5:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
				int x0 = b.ReadInt32();
				a.s = x0;
				break;
			}
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
				b.SkipField();
				break;
			}
			}
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Bubble(),b);
		return a;
	}
	/// <summary>
	/// Writes every Level field in ascending field-number order: scalars 1 to 19, with the repeated
	/// integer fields 10, 11 and 17 among them, then the nested Bubble arrays as fields 29 and 30.
	/// </summary>
	static void Write(Data.Level a, ProtoBuf.ProtoWriter b)
	{
		if(a.GetType()!=typeof(Data.Level))ThrowUnexpectedSubtype(typeof(Data.Level),a.GetType());
		{
			string val = a.key;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			int val = a.num;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.moveCount;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.attackTurn;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.attackBubbleCount;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(5,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.bossAttackBubbleCount;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(6,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.scoreToStar1;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(7,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.scoreToStar2;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(8,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.scoreToStar3;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(9,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			// Repeated integers are written unpacked, with one field-10 header per element and
			// zeros included. For example, [3,0,5] becomes three entries. An empty array writes
			// nothing, so an empty array and a null array both read back as null on a fresh Level.
			int[] val = a.colors;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(10,ProtoBuf.WireType.Variant,b);
					ProtoBuf.ProtoWriter.WriteInt32(val[i1],b);
				}
		}
		{
			int[] val = a.fixedShooters;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(11,ProtoBuf.WireType.Variant,b);
					ProtoBuf.ProtoWriter.WriteInt32(val[i1],b);
				}
		}
		{
			// A false flag is omitted, just as zero integers are.
			bool val = a.isHarvestTheCarrot;
			if(val!=default(bool))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(12,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteBoolean(val,b);
			}
		}
		{
			bool val = a.isDefeatDebby;
			if(val!=default(bool))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(13,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteBoolean(val,b);
			}
		}
		{
			bool val = a.isCollectIce;
			if(val!=default(bool))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(14,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteBoolean(val,b);
			}
		}
		{
			int val = a.numberOfIce;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(15,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			bool val = a.isCollectBubble;
			if(val!=default(bool))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(16,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteBoolean(val,b);
			}
		}
		{
			int[] val = a.collectBubbles;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					ProtoBuf.ProtoWriter.WriteFieldHeader(17,ProtoBuf.WireType.Variant,b);
					ProtoBuf.ProtoWriter.WriteInt32(val[i1],b);
				}
		}
		{
			bool val = a.isCollectRock;
			if(val!=default(bool))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(18,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteBoolean(val,b);
			}
		}
		{
			int val = a.numberOfRock;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(19,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			// Each non-null Bubble becomes its own field-29 sub-item. Null entries are dropped, so
			// [b0,null,b2] reads back as a two-element array with b2 moved to index 1.
			Data.Bubble[] val = a.bubbles;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					Data.Bubble x0 = val[i1];
					if(x0!=null)
					{
						ProtoBuf.ProtoWriter.WriteFieldHeader(29,ProtoBuf.WireType.String,b);
						// StartSubItem and EndSubItem bracket the nested Write so the length
						// prefix covers exactly this Bubble's bytes. The three calls must stay in
						// this order.
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
						Write(x0,b);
						ProtoBuf.ProtoWriter.EndSubItem(st,b);
					}
				}
		}
		{
			Data.Bubble[] val = a.covers;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					Data.Bubble x0 = val[i1];
					if(x0!=null)
					{
						ProtoBuf.ProtoWriter.WriteFieldHeader(30,ProtoBuf.WireType.String,b);
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
						Write(x0,b);
						ProtoBuf.ProtoWriter.EndSubItem(st,b);
					}
				}
		}
	}
	/// <summary>
	/// Reads a Level, merging into an existing one when a is given. For the array fields, values
	/// are appended to what is already there instead of replacing it.
	/// </summary>
	static Data.Level Read(Data.Level a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.key = x0;
				break;
			}
			case 2:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.num = x0;
				break;
			}
			case 3:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.moveCount = x0;
				break;
			}
			case 4:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.attackTurn = x0;
				break;
			}
			case 5:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.attackBubbleCount = x0;
				break;
			}
			case 6:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.bossAttackBubbleCount = x0;
				break;
			}
			case 7:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.scoreToStar1 = x0;
				break;
			}
			case 8:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.scoreToStar2 = x0;
				break;
			}
			case 9:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.scoreToStar3 = x0;
				break;
			}
			case 10:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				// The current array is kept so that newly read values can be appended after it.
				int[] oldVal = a.colors;
				int[] x0;
				System.Collections.Generic.List<int> y0 = new System.Collections.Generic.List<int>();
				// Accepts both encodings of a repeated integer: unpacked, with one Variant header
				// per element, or packed, with a single String-typed block of consecutive varints.
				// Write only emits the unpacked form, but packed data still loads.
				if(b.WireType!=ProtoBuf.WireType.String)
				{
					// TryReadFieldHeader consumes the next header only if it carries this same
					// field number. That collects a run of adjacent entries in one pass and leaves
					// any other header for the outer loop.
					int num2 = (int)b.FieldNumber;
					do
					{
						y0.Add(b.ReadInt32());
					} while(b.TryReadFieldHeader(num2));
				}
				else
				{
					ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
					// HasSubValue stays true while bytes remain inside the packed block, so the
					// loop ends exactly at its boundary.
					while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant,b))
					{
						y0.Add(b.ReadInt32());
					}
					ProtoBuf.ProtoReader.EndSubItem(st,b);
				}
				// Builds the merged array. If oldVal has 2 items and 3 values were read, the
				// result has 5: the old ones at 0 and 1, the new ones at 2 to 4. A second run of
				// field 10 that is separated from the first by another field passes through here
				// again and is appended in the same way.
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new int[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.colors = x0;
				break;
			}
			case 11:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				// Field 11 uses the same read-and-append logic as field 10.
				int[] oldVal = a.fixedShooters;
				int[] x0;
				System.Collections.Generic.List<int> y0 = new System.Collections.Generic.List<int>();
				if(b.WireType!=ProtoBuf.WireType.String)
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						y0.Add(b.ReadInt32());
					} while(b.TryReadFieldHeader(num2));
				}
				else
				{
					ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
					while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant,b))
					{
						y0.Add(b.ReadInt32());
					}
					ProtoBuf.ProtoReader.EndSubItem(st,b);
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new int[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.fixedShooters = x0;
				break;
			}
			case 12:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				bool x0 = b.ReadBoolean();
				a.isHarvestTheCarrot = x0;
				break;
			}
			case 13:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				bool x0 = b.ReadBoolean();
				a.isDefeatDebby = x0;
				break;
			}
			case 14:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				bool x0 = b.ReadBoolean();
				a.isCollectIce = x0;
				break;
			}
			case 15:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.numberOfIce = x0;
				break;
			}
			case 16:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				bool x0 = b.ReadBoolean();
				a.isCollectBubble = x0;
				break;
			}
			case 17:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				// Field 17 uses the same read-and-append logic as field 10.
				int[] oldVal = a.collectBubbles;
				int[] x0;
				System.Collections.Generic.List<int> y0 = new System.Collections.Generic.List<int>();
				if(b.WireType!=ProtoBuf.WireType.String)
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						y0.Add(b.ReadInt32());
					} while(b.TryReadFieldHeader(num2));
				}
				else
				{
					ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
					while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant,b))
					{
						y0.Add(b.ReadInt32());
					}
					ProtoBuf.ProtoReader.EndSubItem(st,b);
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new int[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.collectBubbles = x0;
				break;
			}
			case 18:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				bool x0 = b.ReadBoolean();
				a.isCollectRock = x0;
				break;
			}
			case 19:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				int x0 = b.ReadInt32();
				a.numberOfRock = x0;
				break;
			}
			case 29:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				// Repeated messages only come in the unpacked form, with one length-delimited
				// sub-item per Bubble, so there is no packed branch here.
				Data.Bubble[] oldVal = a.bubbles;
				Data.Bubble[] x0;
				System.Collections.Generic.List<Data.Bubble> y0 = new System.Collections.Generic.List<Data.Bubble>();
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
						// Passing null forces a fresh Bubble for every entry. Because Read never
						// returns null, the resulting list has no null slots.
						Data.Bubble z0 = Read((Data.Bubble)null,b);
						ProtoBuf.ProtoReader.EndSubItem(st,b);
						y0.Add(z0);
					} while(b.TryReadFieldHeader(num2));
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new Data.Bubble[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.bubbles = x0;
				break;
			}
			case 30:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				// Covers are read exactly like field 29 and appended after any existing entries.
				Data.Bubble[] oldVal = a.covers;
				Data.Bubble[] x0;
				System.Collections.Generic.List<Data.Bubble> y0 = new System.Collections.Generic.List<Data.Bubble>();
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
						Data.Bubble z0 = Read((Data.Bubble)null,b);
						ProtoBuf.ProtoReader.EndSubItem(st,b);
						y0.Add(z0);
					} while(b.TryReadFieldHeader(num2));
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new Data.Bubble[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.covers = x0;
				break;
			}
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
				b.SkipField();
				break;
			}
			}
		// Even a Level sub-item with no fields yields an instance, so Package.levels never gains
		// null entries from reading.
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Level(),b);
		return a;
	}
	/// <summary>
	/// Options carries only its key, as field 1, and writes nothing when the key is null.
	/// </summary>
	static void Write(Data.Options a, ProtoBuf.ProtoWriter b)
	{
		if(a.GetType()!=typeof(Data.Options))ThrowUnexpectedSubtype(typeof(Data.Options),a.GetType());
		{
			string val = a.key;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
	}
	/// <summary>
	/// Reads Options, merging into an existing instance when Root passes one in.
	/// </summary>
	static Data.Options Read(Data.Options a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Options(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.key = x0;
				break;
			}
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Options(),b);
				b.SkipField();
				break;
			}
			}
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Options(),b);
		return a;
	}
	/// <summary>
	/// Writes Package scalars 1 to 8, then each Level as a field-50 sub-item.
	/// </summary>
	static void Write(Data.Package a, ProtoBuf.ProtoWriter b)
	{
		if(a.GetType()!=typeof(Data.Package))ThrowUnexpectedSubtype(typeof(Data.Package),a.GetType());
		{
			string val = a.key;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			int val = a.num;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			string val = a.name;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(3,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			string val = a.display;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(4,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			string val = a.icon;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(5,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
		{
			int val = a.unLockStarCount;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(6,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.unLockCoinCount;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(7,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			int val = a.rewardCoin;
			if(val!=default(int))
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(8,ProtoBuf.WireType.Variant,b);
				ProtoBuf.ProtoWriter.WriteInt32(val,b);
			}
		}
		{
			// Each Level is written in full, including its own Bubble sub-items, so the message
			// nests three deep below Package. Null levels are skipped, which shifts the later
			// indices when the data is read back.
			Data.Level[] val = a.levels;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					Data.Level x0 = val[i1];
					if(x0!=null)
					{
						ProtoBuf.ProtoWriter.WriteFieldHeader(50,ProtoBuf.WireType.String,b);
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
						Write(x0,b);
						ProtoBuf.ProtoWriter.EndSubItem(st,b);
					}
				}
		}
	}
	/// <summary>
	/// Reads a Package. The levels field follows the same append-and-merge rule as the other
	/// arrays.
	/// </summary>
	static Data.Package Read(Data.Package a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.key = x0;
				break;
			}
			case 2:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				int x0 = b.ReadInt32();
				a.num = x0;
				break;
			}
			case 3:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.name = x0;
				break;
			}
			case 4:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.display = x0;
				break;
			}
			case 5:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.icon = x0;
				break;
			}
			case 6:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				int x0 = b.ReadInt32();
				a.unLockStarCount = x0;
				break;
			}
			case 7:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				int x0 = b.ReadInt32();
				a.unLockCoinCount = x0;
				break;
			}
			case 8:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				int x0 = b.ReadInt32();
				a.rewardCoin = x0;
				break;
			}
			case 50:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				// Levels already on the Package stay first, and each newly read Level is a fresh
				// instance added after them.
				Data.Level[] oldVal = a.levels;
				Data.Level[] x0;
				System.Collections.Generic.List<Data.Level> y0 = new System.Collections.Generic.List<Data.Level>();
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
						Data.Level z0 = Read((Data.Level)null,b);
						ProtoBuf.ProtoReader.EndSubItem(st,b);
						y0.Add(z0);
					} while(b.TryReadFieldHeader(num2));
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new Data.Level[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.levels = x0;
				break;
			}
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
				b.SkipField();
				break;
			}
			}
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Package(),b);
		return a;
	}
	/// <summary>
	/// Writes the single children options and tutorialdata as fields 1 and 2, then the arrays
	/// packages and achievements as fields 10 and 20.
	/// </summary>
	static void Write(Data.Root a, ProtoBuf.ProtoWriter b)
	{
		if(a.GetType()!=typeof(Data.Root))ThrowUnexpectedSubtype(typeof(Data.Root),a.GetType());
		{
			// A null single child is left out, so reading leaves that property as it was: null on
			// a fresh Root.
			Data.Options x0 = a.options;
			if(x0!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
				ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
				Write(x0,b);
				ProtoBuf.ProtoWriter.EndSubItem(st,b);
			}
		}
		{
			Data.TutorialData x0 = a.tutorialdata;
			if(x0!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(2,ProtoBuf.WireType.String,b);
				ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
				Write(x0,b);
				ProtoBuf.ProtoWriter.EndSubItem(st,b);
			}
		}
		{
			Data.Package[] val = a.packages;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					Data.Package x0 = val[i1];
					if(x0!=null)
					{
						ProtoBuf.ProtoWriter.WriteFieldHeader(10,ProtoBuf.WireType.String,b);
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
						Write(x0,b);
						ProtoBuf.ProtoWriter.EndSubItem(st,b);
					}
				}
		}
		{
			Data.Achievement[] val = a.achievements;
			if(val!=null)
				for(int i1=0;i1<val.Length;i1++)
				{
					Data.Achievement x0 = val[i1];
					if(x0!=null)
					{
						ProtoBuf.ProtoWriter.WriteFieldHeader(20,ProtoBuf.WireType.String,b);
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoWriter.StartSubItem(x0,b);
						Write(x0,b);
						ProtoBuf.ProtoWriter.EndSubItem(st,b);
					}
				}
		}
	}
	/// <summary>
	/// Reads a Root. Single children are merged into the existing objects, while array entries are
	/// always read as new objects and appended.
	/// </summary>
	static Data.Root Read(Data.Root a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Root(),b);
				// The existing Options, if any, is handed to Read, so its fields that are absent
				// from the stream keep their values; when it is null, Read creates one. If field 1
				// appears twice, both parts merge into one object rather than replacing it.
				Data.Options oldVal = a.options;
				Data.Options x0;
				{
					ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
					Data.Options y0 = Read(oldVal,b);
					ProtoBuf.ProtoReader.EndSubItem(st,b);
					x0 = y0;
				}
				// Read never returns null here, so the result is always stored.
				if(x0!=null)a.options = x0;
				break;
			}
			case 2:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Root(),b);
				Data.TutorialData oldVal = a.tutorialdata;
				Data.TutorialData x0;
				{
					ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
					Data.TutorialData y0 = Read(oldVal,b);
					ProtoBuf.ProtoReader.EndSubItem(st,b);
					x0 = y0;
				}
				if(x0!=null)a.tutorialdata = x0;
				break;
			}
			case 10:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Root(),b);
				// Packages are collected in adjacent runs and appended to the existing array. For
				// example, 1 existing plus 2 read gives 3, in that order.
				Data.Package[] oldVal = a.packages;
				Data.Package[] x0;
				System.Collections.Generic.List<Data.Package> y0 = new System.Collections.Generic.List<Data.Package>();
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
						Data.Package z0 = Read((Data.Package)null,b);
						ProtoBuf.ProtoReader.EndSubItem(st,b);
						y0.Add(z0);
					} while(b.TryReadFieldHeader(num2));
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new Data.Package[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.packages = x0;
				break;
			}
			case 20:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Root(),b);
				// Achievements use the same append logic as packages, under field 20.
				Data.Achievement[] oldVal = a.achievements;
				Data.Achievement[] x0;
				System.Collections.Generic.List<Data.Achievement> y0 = new System.Collections.Generic.List<Data.Achievement>();
				{
					int num2 = (int)b.FieldNumber;
					do
					{
						ProtoBuf.SubItemToken st = ProtoBuf.ProtoReader.StartSubItem(b);
						Data.Achievement z0 = Read((Data.Achievement)null,b);
						ProtoBuf.ProtoReader.EndSubItem(st,b);
						y0.Add(z0);
					} while(b.TryReadFieldHeader(num2));
				}
				int j = oldVal==null ? 0 : oldVal.Length;
				int k=y0.Count;
				x0 = new Data.Achievement[j+k];
				if(j!=0)
				{
					oldVal.CopyTo(x0,0);
				}
				y0.CopyTo(x0,j);
				if(x0!=null)a.achievements = x0;
				break;
			}
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Root(),b);
				b.SkipField();
				break;
			}
			}
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.Root(),b);
		return a;
	}
	/// <summary>
	/// TutorialData carries only its key, as field 1, and writes nothing when the key is null.
	/// </summary>
	static void Write(Data.TutorialData a, ProtoBuf.ProtoWriter b)
	{
		if(a.GetType()!=typeof(Data.TutorialData))ThrowUnexpectedSubtype(typeof(Data.TutorialData),a.GetType());
		{
			string val = a.key;
			if(val!=null)
			{
				ProtoBuf.ProtoWriter.WriteFieldHeader(1,ProtoBuf.WireType.String,b);
				ProtoBuf.ProtoWriter.WriteString(val,b);
			}
		}
	}
	/// <summary>
	/// Reads TutorialData, merging into the instance Root passes in, or creating one when that is
	/// null.
	/// </summary>
	static Data.TutorialData Read(Data.TutorialData a, ProtoBuf.ProtoReader b)
	{
		int num;
		while((num = b.ReadFieldHeader())>0)
			switch(num)
			{
			case 1:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.TutorialData(),b);
				string x0 = b.ReadString();
				if(x0!=null)a.key = x0;
				break;
			}
			default:
			{
				if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.TutorialData(),b);
				b.SkipField();
				break;
			}
			}
		if(a==null)ProtoBuf.ProtoReader.NoteObject(a=new Data.TutorialData(),b);
		return a;
	}
	/// <summary>
	/// Array.IndexOf compares Type objects for equality, so it matches only the exact listed types.
	/// A derived type or any unlisted type gets -1.
	/// </summary>
	protected override int GetKeyImpl(Type a)
	{
		return Array.IndexOf(knownTypes, a);
	}
	/// <summary>
	/// The key selects the Write overload, and the cast throws if the object is not of the type the
	/// key implies. A key outside 0 to 6 matches no case and writes nothing.
	/// </summary>
	protected override void Serialize(int a, object b, ProtoBuf.ProtoWriter c)
	{
		switch(a)
		{
		case 0:
			Write((Data.Achievement)b,c); break;
		case 1:
			Write((Data.Bubble)b,c); break;
		case 2:
			Write((Data.Level)b,c); break;
		case 3:
			Write((Data.Options)b,c); break;
		case 4:
			Write((Data.Package)b,c); break;
		case 5:
			Write((Data.Root)b,c); break;
		case 6:
			Write((Data.TutorialData)b,c); break;
		}
	}
	/// <summary>
	/// The object b is an existing instance to merge into, or null to create a new one. A key
	/// outside 0 to 6 returns null instead of throwing.
	/// </summary>
	protected override object Deserialize(int a, object b, ProtoBuf.ProtoReader c)
	{
		switch(a)
		{
		case 0:
			return Read((Data.Achievement)b, c);
		case 1:
			return Read((Data.Bubble)b, c);
		case 2:
			return Read((Data.Level)b, c);
		case 3:
			return Read((Data.Options)b, c);
		case 4:
			return Read((Data.Package)b, c);
		case 5:
			return Read((Data.Root)b, c);
		case 6:
			return Read((Data.TutorialData)b, c);
		default: return null;
		}
	}
}
