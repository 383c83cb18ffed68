// Stand-in of UnityEngine.SocialPlatforms: a sign-in service is not rebuilt; nobody is signed in.
namespace UnityEngine.SocialPlatforms
{
    public interface ILeaderboard { string id { get; set; } }
}
