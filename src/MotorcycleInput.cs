/*
 * Reads touch, keyboard, joypad and controller input each frame while the game is active and turns
 * it into taunts, boost and steering for one Motorcycle. In Arcade, Fugitive and Levels modes the
 * left half of the screen taunts and the right half boosts, both skipped while crashing;
 * ArcadeMultiplayer only taunts. Steering from device tilt runs in every mode. The local player's
 * taunts in a multiplayer game are also sent as a TAUNT packet.
 */
using UnityEngine;

public class MotorcycleInput : MonoBehaviour
{
    public Motorcycle motorcycle;

    private float turnValue;

    void Update()
    {
        if (!SingletonScript<GameManager>.i.GameActive)
            return;

        GameType gameType = SingletonScript<GameManager>.i.GameType;
        GameState gameState = SingletonScript<GameManager>.i.GameState;

        if (gameType == GameType.Arcade || gameType == GameType.Fugitive || gameType == GameType.Levels)
        {
            // Cleared every frame, so boosting lasts only while the boost input is held and
            // BoostManager reports boost available.
            this.motorcycle.isBoosting = false;

            if (gameState != GameState.Crashing)
            {
                // Screen coordinates start at the bottom-left, so touches in the top fifth are
                // ignored. Input.GetKey is true on every held frame, so holding Q taunts each
                // frame.
                if ((Inputx.InputDown() && Inputx.InputPosition().x < Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * 0.8f)
                    || (Input.GetKey(KeyCode.Q) || JoypadManager.ButtonDown(0) || SingletonScript<ConsoleController>.i.GetButton("A") || SingletonScript<Controller>.i.GetButton("X")))
                {
                    int tauntNum = UnityEngine.Random.Range(0, 3);

                    // The birdseye camera always uses taunt 1.
                    if (SingletonScript<GameCamera>.i.CameraType == CameraType.Birdseye)
                        tauntNum = 1;

                    this.Taunt(tauntNum);
                }

                if ((Inputx.InputDown() && Inputx.InputPosition().x > Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * 0.8f)
                    || (Input.GetKey(KeyCode.E) || Input.GetKey(KeyCode.Space) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || JoypadManager.ButtonDown(1) || SingletonScript<ConsoleController>.i.GetButton("B") || SingletonScript<Controller>.i.GetButton("A")))
                {
                    if (SingletonScript<BoostManager>.i.IsBoostAvailable())
                    {
                        this.motorcycle.isBoosting = true;
                    }
                }
            }
        }
        else if (gameType == GameType.ArcadeMultiplayer)
        {
            if ((Inputx.InputDown() && Inputx.InputPosition().x < Screen.width * 0.5f && Inputx.InputPosition().y < Screen.height * 0.8f)
                    || (Input.GetKey(KeyCode.Q) || JoypadManager.ButtonDown(0) || SingletonScript<ConsoleController>.i.GetButton("A") || SingletonScript<Controller>.i.GetButton("X")))
            {
                int tauntNum = UnityEngine.Random.Range(0, 3);

                if (SingletonScript<GameCamera>.i.CameraType == CameraType.Birdseye)
                    tauntNum = 1;

                this.Taunt(tauntNum);
            }
        }

        float turnMultiplier = SingletonScript<DeviceManager>.i.IsiPad() ? 1.3f : 1.1f;

        // Example: turnValue 0, acceleration.x 0.5, not an iPad: the target is 0.55 and the new
        // value is 0.4125, three quarters of the gap.
        float targetTurnValue = Input.acceleration.x * turnMultiplier;
        this.turnValue = Mathf.Lerp(this.turnValue, targetTurnValue, 0.75f);

        this.motorcycle.Turn(this.turnValue);
    }

    public void Taunt(int tauntNum)
    {
        // A dead motorcycle neither taunts nor sends a packet.
        if (!this.motorcycle.IsAlive)
            return;

        this.motorcycle.Taunt(tauntNum);

        // Only the local player's taunts are sent. The packet is TAUNT followed by the taunt
        // number.
        if (SingletonScript<GameManager>.i.MultiplayerGame && (SingletonScript<MotorcycleManager>.i.Player == this.motorcycle))
        {
            ByteStream stream = new ByteStream();
            stream.Serialize((int)PacketType.TAUNT);
            stream.Serialize(tauntNum);
            
            MultiplayerManager.SendPacket(stream.Bytes, true);
        }
    }
}
