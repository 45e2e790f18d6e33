/*
 * Names the run environments, and Debug, listed first, is the default value zero.
 */
namespace DorviRel.Common.Environment
{
    /// <summary>
    /// 运行环境
    /// </summary>
    public enum EnumEnvironment
    {
        Debug,
        Developement,
        PreRelease,
        Release,
        Test
    }
}
