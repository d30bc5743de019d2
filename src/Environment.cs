/// <summary>
/// 环境
/// </summary>
public class Environment : Node
{
}
