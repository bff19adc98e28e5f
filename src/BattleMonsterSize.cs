/*
 * The size rolled for the monster of the current battle (0 for bosses and players). The battle
 * end compares it with MonsterValues.sizeRecord and passes it on to MonsterValues.add.
 */
public class BattleMonsterSize {
	public float size;
}
