// The kinds of branch the managed parsers make. line comes first, so a branch whose type is never
// set is a line.
public enum branchType
{
	line,
	filepath,
	define,
	container,
	classs,
	classvar,
	namespacee
}
