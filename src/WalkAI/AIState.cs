namespace WalkAI
{
    public enum AIState
    {
        Patrol,
        GoTo
    }
    public enum RagdollState
    {
        /// <summary>
        /// 0: the bodies stay kinematic; 1 lets them fall.
        /// </summary>
        Ragdolled,
        Released
    }
}
