public partial class OneShotTester {
    public global::UnityEngine.GameObject ParticleA;
}
