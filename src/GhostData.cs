/*
 * Holds a recorded race run and moves it through one binary layout. The run is car settings, a
 * name-to-byte table, the key interval, the race time and position/rotation keys. File, Resources
 * and Base64 loading all end in Load(Stream, GhostData), and saving ends in Save(Stream, float),
 * so the field order in those two must match. Each key packs its position and rotation into one
 * 32-bit word apiece.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class GhostData {

	public const float VERSION = 1.0f;

	public class Key {
		public Vector3 position;
		public Vector3 rotation;
		public Key() {
			position = Vector3.zero;
			rotation = Vector3.zero;
		}
		public Key(Vector3 _position, Vector3 _rotation) {
			position = _position;
			rotation = _rotation;
		}
	}

	public float raceTime { get; private set; }

	public float keyDuration;
	public List<Key> keys = new List<Key>();
	
	public Blackboard.RaceConfig.CPUSettings carSettings;
	public Dictionary<string, int> carData = new Dictionary<string, int>();
	
	/// <summary>
	/// Resolves the path under the persistent data folder and returns null when no file exists
	/// there.
	/// </summary>
	public static GhostData Load(string _path) {
		GhostData ret = null;
		
		_path = DataStore.persistentDataPath + "/" + _path;
		FileInfo file = new FileInfo(_path);
		
		if(file.Exists) {
			ret = new GhostData();
			
			using(FileStream stream = new FileStream(_path, FileMode.Open)) {
				Load(stream, ret);
			}
		}
		
		return ret;
	}

	public static GhostData LoadFromResources(string _path) {
		GhostData ret = null;
		
		TextAsset data = Resources.Load(_path, typeof(TextAsset)) as TextAsset;
		
		if(data != null) {
			ret = new GhostData();
			
			using(MemoryStream stream = new MemoryStream(data.bytes)) {
				Load(stream, ret);
			}
		}
		
		return ret;
	}

	/// <summary>
	/// Unlike the other loaders this never returns null; a malformed Base64 string throws
	/// FormatException.
	/// </summary>
	public static GhostData LoadFromBase64String(string _ghost) {
		GhostData ret = new GhostData();

		using(MemoryStream stream = new MemoryStream(System.Convert.FromBase64String(_ghost))) {
			Load(stream, ret);
		}

		return ret;
	}

	public static void Load(Stream stream, GhostData ret) {
		using(BinaryReader reader = new BinaryReader(stream)) {
			// The version float is read and discarded.
			reader.ReadSingle();
			ret.carSettings = new Blackboard.RaceConfig.CPUSettings();
			ret.carSettings.speed = reader.ReadSingle();
			ret.carSettings.accel = reader.ReadSingle();
			ret.carSettings.stiffness = reader.ReadSingle();
			ret.carData = new Dictionary<string, int>();
			// Count and values are single bytes, so at most 255 entries with values 0 to 255
			// round-trip unchanged.
			byte dataCount = reader.ReadByte();
			for(int i = 0; i < dataCount; i++) {
				string key = reader.ReadString();
				byte value = reader.ReadByte();
				
				ret.carData[key] = value;
			}
			
			ret.keyDuration = reader.ReadSingle();
			ret.raceTime = reader.ReadSingle();
			
			ret.keys.Clear();
			// Capacity doubles as the loop bound; Clear runs first so the new keys fill from index
			// 0.
			ret.keys.Capacity = reader.ReadInt32();
			for(int i = 0; i < ret.keys.Capacity; i++) {
				ret.keys.Add(new Key());
				// Position steps are 0.25 on x and z and 0.125 on y. Rotation steps are 360/2048
				// degrees on x and z and 360/1024 on y.
				ret.keys[i].position = DecodeVector3(reader.ReadUInt32(), new Vector3(-256.0f, -64.0f, -256.0f), new Vector3(256.0f, 64.0f, 256.0f));
				ret.keys[i].rotation = DecodeVector3(reader.ReadUInt32(), new Vector3(0.0f, 0.0f, 0.0f), new Vector3(360.0f, 360.0f, 360.0f));
			}
			reader.Close();
		}
	}

	public void Save(string _path, float _endTime) {
		using(FileStream stream = new FileStream(DataStore.persistentDataPath + "/" + _path, FileMode.Create)) {
			Save(stream, _endTime);
		}
	}

	public byte[] Save(float _endTime) {
		using(MemoryStream stream = new MemoryStream()) {
			Save(stream, _endTime);
			return stream.ToArray();
		}
	}
	
	public void Save(Stream stream, float _endTime) {
		using(BinaryWriter writer = new BinaryWriter(stream)) {
			writer.Write(VERSION);
			writer.Write(carSettings.speed);
			writer.Write(carSettings.accel);
			writer.Write(carSettings.stiffness);
			writer.Write((byte)carData.Count);
			foreach(string key in carData.Keys) {
				writer.Write(key);
				writer.Write((byte)carData[key]);
			}
			writer.Write(keyDuration);
			// The race time written is this argument, not the raceTime property.
			writer.Write(_endTime);
			writer.Write(keys.Count);
			for(int i = 0; i < keys.Count; i++) {
				uint encodedPos = EncodeVector3(keys[i].position, new Vector3(-256.0f, -64.0f, -256.0f), new Vector3(256.0f, 64.0f, 256.0f));
				uint encodedRot = EncodeVector3(keys[i].rotation, new Vector3(0.0f, 0.0f, 0.0f), new Vector3(360.0f, 360.0f, 360.0f));
				writer.Write(encodedPos);
				writer.Write(encodedRot);
			}
			writer.Close();
		}
	}

	public static uint EncodeVector3(Vector3 _v, Vector3 _min, Vector3 _max) {
		// x and z get 11 bits each and y gets 10. Example: x = 0 in -256..256 gives (0+256)/0.25 =
		// 1024. Input must lie in [min, max); a value at max gives 2048, which the mask turns into
		// 0.
		uint xU = (uint)Mathf.FloorToInt((_v.x - _min.x) / ((_max.x - _min.x) / 2048.0f));
		uint yU = (uint)Mathf.FloorToInt((_v.y - _min.y) / ((_max.y - _min.y) / 1024.0f));
		uint zU = (uint)Mathf.FloorToInt((_v.z - _min.z) / ((_max.z - _min.z) / 2048.0f));
		return ((0x7FFu & xU) | ((0x3FFu & yU) << 11) | ((0x7FFu & zU) << 21));
	}

	public static Vector3 DecodeVector3(uint _v, Vector3 _min, Vector3 _max) {
		// Shift binds tighter than &, so each field is shifted down and then masked. The result is
		// the lower edge of its bucket, so 1024 decodes to -256 + 1024*0.25 = 0.
		return new Vector3(_min.x + (0x7FFu & _v) * ((_max.x - _min.x) / 2048.0f), _min.y + ((0x3FFu & _v >> 11) * ((_max.y - _min.y) / 1024.0f)), _min.z + ((0x7FFu & _v >> 21) * ((_max.z - _min.z) / 2048.0f)));
	}
}
