/*
 * Holds one battle participant's element, stats and names, packed into bytes and back.
 * BinaryWriter and BinaryReader handle the packing, and fields go in a fixed order. getDefault
 * fills an instance from the player singletons.
 */
using System.IO;
using UnityEngine;
public struct BattleEntityInfo {
	public Element e;
	public int maxHP;
	public int maxMP;
	public int mp;
	public int mpRegen;
	public bool isMonster;
	public string monsterName;
	public string specialName;
	public string playerName;
	public string playerSkin;
	public float rnd;
	public int level;
	public float damage;
	public float defence;
	public float power;
	public float magicDefence;
	public float agility;
	public float speed;

	/// <summary>
	/// The write order here must match the read order in deserialize field for field; adding a
	/// field means changing both.
	/// </summary>
	public byte[] serialize() {
		System.IO.MemoryStream stream = new System.IO.MemoryStream ();
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter (stream);

		// The element is stored as a 4-byte int and cast back on read.
		writer.Write ((int)e);
		writer.Write (maxHP);
		writer.Write (maxMP);
		writer.Write (mp);
		writer.Write (mpRegen);
		writer.Write (isMonster);
		// Null names are written as empty strings because BinaryWriter.Write(string) throws on
		// null. They read back as "" rather than null.
		writer.Write (monsterName == null ? string.Empty : monsterName);
		writer.Write (specialName == null ? string.Empty : specialName);
		writer.Write (playerName == null ? string.Empty : playerName);
		writer.Write (playerSkin == null ? string.Empty : playerSkin);
		// Floats are stored as 4-byte singles.
		writer.Write (rnd);
		writer.Write (level);
		writer.Write (damage);
		writer.Write (defence);
		writer.Write (power);
		writer.Write (magicDefence);
		writer.Write (agility);
		writer.Write (speed);
		return stream.ToArray();
	}
	
	public static BattleEntityInfo deserialize(byte[] data) {
		// Data shorter than the full field list makes a read throw EndOfStreamException.
		BinaryReader b = new BinaryReader(new MemoryStream(data));
		BattleEntityInfo battleEntityInfo = new BattleEntityInfo();
		battleEntityInfo.e = (Element)b.ReadInt32 ();
		battleEntityInfo.maxHP = b.ReadInt32 ();
		battleEntityInfo.maxMP = b.ReadInt32 ();
		battleEntityInfo.mp = b.ReadInt32 ();
		battleEntityInfo.mpRegen = b.ReadInt32 ();
		battleEntityInfo.isMonster = b.ReadBoolean ();
		battleEntityInfo.monsterName = b.ReadString ();
		battleEntityInfo.specialName = b.ReadString ();
		battleEntityInfo.playerName = b.ReadString ();
		battleEntityInfo.playerSkin = b.ReadString ();
		battleEntityInfo.rnd = b.ReadSingle ();
		battleEntityInfo.level = b.ReadInt32 ();
		battleEntityInfo.damage = b.ReadSingle ();
		battleEntityInfo.defence = b.ReadSingle ();
		battleEntityInfo.power = b.ReadSingle ();
		battleEntityInfo.magicDefence = b.ReadSingle ();
		battleEntityInfo.agility = b.ReadSingle ();
		battleEntityInfo.speed = b.ReadSingle ();
		return battleEntityInfo;
	}

	/// <summary>
	/// MP starts full at maxMP. The monster and special names are left null, and rnd is a fresh
	/// 0..1 random value on each call.
	/// </summary>
	public static BattleEntityInfo getDefault() {
		return new BattleEntityInfo() {
			e = Player.instance.affinity,
			maxHP = Player.instance.maxHP,
			maxMP = Player.instance.maxMP,
			mp = Player.instance.maxMP,
			mpRegen = Player.instance.mpRegen,
			isMonster = false,
			playerName = Player.instance.getName(),
			playerSkin =  Skins.instance.actual,
			rnd = Random.value,
			level = Stars.instance.rank,
			damage = Player.instance.getDamage(),
			defence = Player.instance.getDefence(),
			power = Player.instance.getMagicPower(),
			magicDefence = Player.instance.getMagicDefence(),
			agility = Player.instance.getAgility(),
			speed = Player.instance.getSpeed()
		};
	}
}
