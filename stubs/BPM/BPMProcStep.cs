// Stand-in for the BPM engine's client library (namespace BPM.Client): a step of a task and what is done
// to it, sent to the BPM server through BPMConnection.
using Newtonsoft.Json.Linq;

namespace BPM.Client
{
    public class BPMProcStep
    {
        public int StepID { get; set; }

        public int TaskID { get; set; }

        public string NodeName { get; set; }

        public string StepDisplayName { get; set; }

        public bool IsHumanStep { get; set; }

        public bool Finished { get; set; }

        public string OwnerAccount { get; set; }

        public string OwnerDisplayName { get; set; }

        public string AgentAccount { get; set; }

        public string AgentDisplayName { get; set; }

        public string HandlerFullName { get; set; }

        public static BPMProcStep Load(BPMConnection cn, int stepID)
        {
            return cn.Call("LoadStep", new JObject { ["StepID"] = stepID }).ToObject<BPMProcStep>();
        }

        /// <summary>Takes a shared step over for the connection's account.</summary>
        public static void PickupShareStep(BPMConnection cn, int stepID)
        {
            cn.Call("PickupShareStep", new JObject { ["StepID"] = stepID });
        }

        /// <summary>Approves the step with the comment; where the task went on to.</summary>
        public static PostResult Approve(BPMConnection cn, int stepID, string comments)
        {
            return cn.Call("Approve", new JObject { ["StepID"] = stepID, ["Comments"] = comments }).ToObject<PostResult>();
        }
    }

    public class PostResult
    {
        public PostResultType PostResultType { get; set; }
    }

    /// <summary>Where a post took the task.</summary>
    public enum PostResultType
    {
        /// <summary>On to the next steps.</summary>
        ToNext,
        /// <summary>The task ended.</summary>
        ToLast
    }
}
