public enum SKillEffect {
	CoolTime,
	HoldTime,
	AttUp,
	AttDown,
	Counter,
	DefUp,
	DefDown,
	SpdUp,
	SpdDown,
	HPReduced,
	Frieze,
	Bodyguard,
	Silence,
	Gold,
	Specialist,
	Hill,
	AttHill,
	AttFullHill,
	Attack,
	Links,
	OPA,
	Taunt
}

public enum SkillType {
	None, PowerStrike, WarCry, Heal, GoldSense, WeaponMaster, Thorns, MobSmash, MobIronSkin
}

public enum SkillActiveType {
	Active,
	Passive,
	MobActive,
	MobPassive
}
