/// <summary>
/// A component that belongs to a named group, so that one value can be given to the whole group.
/// </summary>
public interface ObjectGroupMember {
	string GetGroupName();
}
