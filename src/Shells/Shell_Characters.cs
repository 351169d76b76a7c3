// A shell a story character carries (the loan shark takes it)
public class Shell_Characters : Shell
{
}
