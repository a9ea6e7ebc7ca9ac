/*
 * Holds a ship as an ordered list of module blueprints at grid offsets. It saves ships either as
 * one .ship file each in the Ships/ folder or, with Steam cloud storage, as a single Ships.data
 * file. In the cloud case the static availableShips cache is loaded lazily with the read-only
 * default ship at index 0, and each save or delete edits that list and rewrites the whole file.
 * Both paths share WriteBlueprint and ReadBlueprint for the per-ship record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ShipBlueprint : IEnumerable, IEquatable<ShipBlueprint> {
	public const string SaveLoadFolder = "Ships/";
	private const string TutorialFolder = "Tutorial/Ships/";
	public const string FileExtension = ".ship";
	private const int maxShipCount = 65;
	public const int MaxShipNameLength = 25;
	private const int formatRevision = 1;
	private const string shipFileName = "Ships.data";
	public const string DefaultShipName = "DefaultShip";
    
	/// <summary>
	/// Cloud cache; index 0 holds the default ship or a null placeholder, and the writer skips that
	/// slot.
	/// </summary>
	private static List<ShipBlueprint> availableShips;
	/// <summary>
	/// Search key for the CloudFindShip predicate; each lookup sets it just before Find or
	/// FindIndex, so lookups must not interleave.
	/// </summary>
	private static string shipToSearchFor;

	public bool Saved;
	
	List<ModuleBlueprint> blueprints = new List<ModuleBlueprint>();
	string name;

	ShipBlueprint() { }
	
	ShipBlueprint(ShipModuleBlueprint root) {
		blueprints.Add(new ModuleBlueprint(root, Point.zero));
	}
	
	IEnumerator IEnumerable.GetEnumerator() {
		foreach (ModuleBlueprint b in blueprints) {
			yield return b;
		}
	}

	/// <summary>
	/// Order-sensitive: modules must match position by position in offset and blueprint, unlike
	/// IsSameShip, which accepts any order.
	/// </summary>
	bool  IEquatable<ShipBlueprint>.Equals (ShipBlueprint other)
	{
		if (blueprints.Count != other.blueprints.Count) {
			return false;
		}
		
		var comparer = EqualityComparer<ShipModuleBlueprint>.Default;
		for (int i = 0; i < blueprints.Count; ++i) {
			ModuleBlueprint current = blueprints[i];
			if(current.Offset != other.blueprints[i].Offset ||
				!comparer.Equals(blueprints[i].Blueprint,other.blueprints[i].Blueprint)) {
				return false;
			}
		}
		return true;
	}

	public static int ShipSlotsLeft {
		get {
			if (!CloudFile.UsingSteam) {
				// Only Steam cloud storage limits the count; files on disk are not limited.
				return int.MaxValue;
			}
			// With the default ship and five saved ships cached, Count is 6, so 65 - 5 = 60 slots
			// remain.
			if (availableShips == null) {
				availableShips = CloudLoadShips();
			}
			// subtract 1 for the default ship
			return maxShipCount - (availableShips.Count - 1);
		}
	}

	public string Name {
		get { return name; }
		set { name = value; }
	}

	public void AddModule(ShipModuleBlueprint moduleBlueprint, Point offset) {
		// The module is cloned, so later edits to the caller's blueprint do not reach this ship.
		blueprints.Add(new ModuleBlueprint(moduleBlueprint.Clone(), offset));
	}
	
	public struct ModuleBlueprint {
		public ShipModuleBlueprint Blueprint;
		public Point Offset;
		
		public ModuleBlueprint(ShipModuleBlueprint blueprint, Point offset) {
			this.Blueprint = blueprint;
			this.Offset = offset;
		}

		/// <summary>
		/// Root is identified purely by position: any module at offset (0, 0) counts.
		/// </summary>
		public bool IsRoot {
			get { return Offset == Point.zero; }
		}

		public ModuleBlueprint Clone () {
			return new ModuleBlueprint {Offset = Offset, Blueprint = Blueprint.Clone()};
		}
	}
	
	/// <summary>
	/// Deep copy: every module blueprint is cloned, so editing the copy leaves this ship unchanged.
	/// </summary>
	public ShipBlueprint Clone() {
		var result = new ShipBlueprint();
		result.name = name;
		result.Saved = Saved;
		foreach (ModuleBlueprint module in blueprints) {
			result.blueprints.Add(module.Clone());
		}
		return result;
	}

	/// <summary>
	/// Checks run in order: non-empty name, at most 25 characters, then not the default ship's name
	/// in any letter case.
	/// </summary>
	public static void SaveShip(ShipBlueprint blueprint) {
		if (blueprint.Name == null || blueprint.Name == string.Empty) {
			throw new ArgumentException("Can only save a ship blueprint if it has a name.");
		}
		if (blueprint.Name.Length > MaxShipNameLength) {
			throw new ArgumentException("Ship name too long.");
		}
		if (ShipBlueprint.IsReadOnly(blueprint.Name)) {
			throw new UnauthorizedAccessException("Can't save to a read only file/asset.");
		}

		if (CloudFile.UsingSteam) {
			// CloudSave indexes availableShips directly, so the cache must be loaded first.
			if (availableShips == null) {
				availableShips = CloudLoadShips();
			}
			CloudSave(blueprint);
		}
		else {
			blueprint.SaveToFile();	
		}
	}

	public static List<ShipBlueprint> LoadShips() {
		if (CloudFile.UsingSteam) {
			if (availableShips == null) {
				availableShips = CloudLoadShips();
			}
			// A new list lets callers reorder or trim it without touching the cache; the
			// blueprints themselves are shared.
			return new List<ShipBlueprint>(availableShips);
		}
		return FileLoadShips();
	}
	
	public static ShipBlueprint LoadShip(string shipName) {
		if (CloudFile.UsingSteam) {
			if (availableShips == null) {
				availableShips = CloudLoadShips();
			}
			return CloudFindShip(shipName);
		}
		return FileLoadShip(shipName, false);
	}

	public static void DeleteShip(string shipName) {
		if (CloudFile.UsingSteam) {
			// If the cache was never loaded, nothing is removed and the cloud file is left as it
			// is.
			if (availableShips != null) {
				int index = CloudFindShipIndex(shipName);
				if (index >= 0) {
					availableShips.RemoveAt(index);
					CloudSaveShips();
				}
			}
		}
		else {
			FileDeleteShip(shipName);
		}
	}

	private static void FileDeleteShip(string shipName) {
		var fileName = GetFullSaveName(shipName);
		File.Delete(fileName);
	}

	private static List<ShipBlueprint> FileLoadShips() {
		List<ShipBlueprint> result = new List<ShipBlueprint>();
		result.Add (FileLoadShip(DefaultShipName, false));
		string folder = ShipBlueprint.SaveLoadFolder;
		if (!Directory.Exists(folder)) {
			Directory.CreateDirectory(ShipBlueprint.SaveLoadFolder);
			return result;
		}
		
		// GetFiles returns paths that begin with the folder string, so both prefix and extension
		// are cut: "Ships/Falcon.ship" becomes "Falcon".
		string[] files = Directory.GetFiles(folder, "*" + ShipBlueprint.FileExtension);
		foreach(string file in files) {
			string shipName = file.Substring(folder.Length);
			shipName = shipName.Substring(0, shipName.Length - ShipBlueprint.FileExtension.Length);
			var shipBlueprint = FileLoadShip(shipName, false);
			result.Add(shipBlueprint);
		}
		return result;
	}

	/// <summary>
	/// Replaces the ship with the exact same name (case-sensitive) or appends it, then rewrites the
	/// whole cloud file.
	/// </summary>
	private static void CloudSave(ShipBlueprint blueprint) {
		int index = CloudFindShipIndex(blueprint.Name);
		if (index >= 0) {
			availableShips[index] = blueprint;
		} 
		else {
			availableShips.Add(blueprint);
		}
		CloudSaveShips();
	}

	/// <summary>
	/// Cloud layout is the format revision, the ship count, then one WriteBlueprint record per
	/// ship. Index 0 is neither written nor counted, so the default ship never reaches the file.
	/// </summary>
	private static void CloudSaveShips() {
		var fileStream = CloudOpenShipsFileWrite();
		
		var writer = new BinaryWriter(fileStream);
		writer.Write(formatRevision);
		writer.Write(availableShips.Count - 1);
		for (int i = 1; i < availableShips.Count; i++) {
			availableShips[i].WriteBlueprint(writer);
		}

		writer.Flush();
		fileStream.Flush();
		CloudFile.WriteToFile(shipFileName, fileStream.ToArray());
	}

	private static ShipBlueprint CloudFindShip(string shipName) {
		shipToSearchFor = shipName;
		return availableShips.Find(CloudFindShip);	
	}
	
	private static int CloudFindShipIndex(string shipName) {
		shipToSearchFor = shipName;
		return availableShips.FindIndex(CloudFindShip);	
	}
	
	private static bool CloudFindShip(ShipBlueprint blueprint) {
		return blueprint.Name == shipToSearchFor;
	}

	/// <summary>
	/// The default ship comes first. A missing file is created empty, and a file with a different
	/// format revision yields only the default ship.
	/// </summary>
	private static List<ShipBlueprint> CloudLoadShips() {
		List<ShipBlueprint> result = new List<ShipBlueprint>();
		result.Add (FileLoadShip(DefaultShipName, false));
		if (!CloudFile.FileExists(shipFileName)) {
			CloudCreateEmptyShipsFile();
			return result;
		}

		var fileStream = CloudOpenShipsFileRead();
		var reader = new BinaryReader(fileStream);
		int format = reader.ReadInt32();
		if (format != formatRevision) {
			if (Application.isEditor) {
                Debug.LogError("Can't load ships. Old file format");
            }
			reader.Close();
			fileStream.Close();
			return result;
		}
		
		
		int numberOfShips = reader.ReadInt32();
		for (int i = 0; i < numberOfShips; i++) {
			result.Add(ShipBlueprint.ReadBlueprint(reader));
		}

		reader.Close();
		fileStream.Close();
		return result;
	}

	private static void CloudCreateEmptyShipsFile() {
		availableShips = new List<ShipBlueprint>();
		// Null placeholder for index 0, so CloudSaveShips, which skips that slot, writes a count
		// of 0.
		availableShips.Add (null);
		CloudSaveShips();
	}
	
	private static MemoryStream CloudOpenShipsFileRead() {
		return new MemoryStream(CloudFile.ReadFromFile(shipFileName));
	}
	
	private static MemoryStream CloudOpenShipsFileWrite() {
		return new MemoryStream();
	}

	/// <summary>
	/// Writes one WriteBlueprint record, with no revision header, to Ships/&lt;name&gt;.ship,
	/// replacing any existing file.
	/// </summary>
	private void SaveToFile() {
		if (this.Name == null || this.Name == string.Empty) {
			throw new System.InvalidOperationException("Can only save a ship blueprint if it has a name.");
		}
		if (ShipBlueprint.IsReadOnly(this.Name)) {
			throw new System.UnauthorizedAccessException("Can't save to a read only file/asset.");
		}
		var fileName = this.GetFullSaveName();
		FileStream fileStream = File.Create(fileName);
		BinaryWriter writer = new BinaryWriter(fileStream);
		this.WriteBlueprint(writer);
		writer.Flush();
		fileStream.Flush();
		writer.Close();
		fileStream.Close();
	}

	/// <summary>
	/// Record layout is the ship name and module count, then for each module its name, key binding,
	/// rotation as an int, and offset x and y. BinaryWriter length-prefixes strings, and
	/// ReadBlueprint reads them back in this exact order.
	/// </summary>
	private void WriteBlueprint(BinaryWriter writer) {
		writer.Write(this.Name);
		writer.Write(this.blueprints.Count);
		foreach (var module in this.blueprints) {
			writer.Write(module.Blueprint.Name);
			writer.Write(module.Blueprint.KeyBinding);
			writer.Write((int)module.Blueprint.Rotation);
			
			writer.Write(module.Offset.x);
			writer.Write(module.Offset.y);
		}
	}

	private static ShipBlueprint ReadBlueprint (BinaryReader reader) {
		var name = reader.ReadString();
		int moduleCount = reader.ReadInt32();
		List<ModuleBlueprint> blueprints = new List<ModuleBlueprint>(moduleCount);
		for (int i = 0; i < moduleCount; ++i) {
			// The stored name string is passed as the second constructor argument, with the first
			// fixed to "Standard".
			var blueprintName = "Standard";
			var blueprintFile = reader.ReadString();
			var keyBinding = reader.ReadString();
			var rotation = (Rotation45)reader.ReadInt32();
            var offset = new Point(reader.ReadInt32(), reader.ReadInt32());
            var item = new ModuleBlueprint(new ShipModuleBlueprint(blueprintName, blueprintFile, keyBinding, rotation), offset);
			blueprints.Add(item);
		}
		// The first record becomes the root and is re-added at Point.zero whatever offset it
		// stored; a count of zero makes this index throw. Later modules keep their stored offsets
		// and are added without cloning.
		var newBlueprint = new ShipBlueprint(blueprints[0].Blueprint);
		for (int i = 1; i < blueprints.Count; ++i) {
			newBlueprint.AddModule(blueprints[i]);
		}
		newBlueprint.Name = name;
		return newBlueprint;
	}
 
	/// <summary>
	/// Case-insensitive, so "defaultship" is also protected.
	/// </summary>
	public static bool IsReadOnly(string shipName) {
		return string.Equals(shipName, DefaultShipName, StringComparison.OrdinalIgnoreCase);
	}

	private static ShipBlueprint FileLoadShip(string shipName, bool asTutorial) {
		Stream stream = ShipBlueprint.LoadFile(shipName, asTutorial);
		var reader = new BinaryReader(stream);
		var result = ShipBlueprint.ReadBlueprint(reader);
		reader.Close();
		stream.Close();
		return result;
	}

	public static ShipBlueprint CreateFromScratch(ShipModuleBlueprint rootModule) {
		return new ShipBlueprint(rootModule);
	}

	/// <summary>
	/// Two nulls give true and one null gives false. Otherwise each left module must find some
	/// right module with the same offset and ModuleEquals, in any order, which makes the search
	/// quadratic in module count.
	/// </summary>
	public static bool IsSameShip(ShipBlueprint lhs, ShipBlueprint rhs) {
		if (lhs == null && lhs == rhs) {
			return true;
		}
		if ((lhs == null) || rhs == null) {
			return false;
		}
		if (lhs.blueprints.Count != rhs.blueprints.Count) {
			return false;
		}
		
		for (int i = 0; i < lhs.blueprints.Count; ++i) {
			bool foundEqual = false;
			for (int j = 0; j < rhs.blueprints.Count; j++) {
				ModuleBlueprint bpLhs = lhs.blueprints[i];
				ModuleBlueprint bpRhs = rhs.blueprints[j];
				if (bpLhs.Offset == bpRhs.Offset && bpLhs.Blueprint.ModuleEquals(bpRhs.Blueprint)) {
                    foundEqual = true;
					break;
				}
			}
			if (!foundEqual) {
                return false;
			}
		}
		return true;
	}
	
	private void AddModule(ModuleBlueprint moduleBlueprint) {
		blueprints.Add(moduleBlueprint);
	}

	private string GetFullSaveName() {
		return GetFullSaveName(Name);
	}

	private static string GetFullSaveName(string shipName) {
		return ShipBlueprint.SaveLoadFolder + shipName + ShipBlueprint.FileExtension;
	}

	/// <summary>
	/// Resources are tried before the file system; if neither has the file, the result is null.
	/// </summary>
	private static Stream LoadFile (string shipName, bool asTutorial) {
		string fileName = (asTutorial ? ShipBlueprint.TutorialFolder : ShipBlueprint.SaveLoadFolder) + shipName + ShipBlueprint.FileExtension;
		var asset = Resources.Load(fileName, typeof(TextAsset));
		if (asset != null) {
			return new MemoryStream(((TextAsset)asset).bytes);
		}
		if (File.Exists(fileName)) {
			return File.OpenRead(fileName);
		}
		return null;
	}
	
	public static ShipBlueprint LoadTutorialShip(string shipName) {
		return FileLoadShip(shipName, true);
	}
}
