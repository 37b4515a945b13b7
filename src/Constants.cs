/// <summary>
/// Groups the enums describing family members and enemies, plus enemy and extra types, each of
/// which has only a none value.
/// </summary>
public class Constants {

	public enum FamilyMemberState {
		kFamilyMemberFree,
		kFamilyMemberIdle,
		kFamilyMemberFollow,
		kFamilyMemberRunning,
		kFamilyMemberAttacking,
		kFamilyMemberRunningBack,
		kFamilyMemberChangingDirection,
		kFamilyMemberDead
	}

	public enum EnemyState {
		kEnemyAlive,
		kEnemyDead
	}

	public enum EnemyType {
		kEnemyNone
	}

	public enum ExtraType {
		kExtraNone
	}
}
