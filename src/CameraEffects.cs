using UnityEngine;

public class CameraEffects : SingletonScript<CameraEffects>
{
    /// <summary>
    /// Eases the field of view toward 60 normally, 68 when boosting, and 48 when braking in
    /// multiplayer. The first-person camera's FOV is left alone.
    /// </summary>
    void FixedUpdate()
    {
        Motorcycle motorcycle = MotorcycleManager.i.Player;
        float baseFov = 60;
        float boostFov = 68;
        float slowFov = 48;
        
        if( motorcycle == null || motorcycle.IsAlive == false )
        {
            return;
        }

        if( motorcycle.ControlScheme == MotorcycleControlScheme.BoostOnly )
        {
            if( motorcycle.isBoosting )
            {
                if( !GameCamera.i.FirstPersonCamera)
                    Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, boostFov, 0.1f );
                
                // The vignette is shown only at quality level 1 or above, never on iPad, and not
                // while it is already animating.
                if( ! Vignette.i.Visible && !Vignette.i.Animating && QualitySettings.GetQualityLevel() >= 1 && !DeviceManager.i.IsiPad() )
                    Vignette.i.Show();
            }
            else if( motorcycle.BurstingFlames == false )
            {
                if( !GameCamera.i.FirstPersonCamera)
                    Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, baseFov, 0.1f ); 
                    
                if( Vignette.i.Visible && !Vignette.i.Animating && !DeviceManager.i.IsiPad() )
                    Vignette.i.Hide(false);
            }
        }
        else if ( GameManager.i.GameType == GameType.ArcadeMultiplayer )
        {
            if ( motorcycle.isBraking )
            {
                if( !GameCamera.i.FirstPersonCamera )
                    Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, slowFov, 0.1f );
            }
            else
            {
                if( !GameCamera.i.FirstPersonCamera)
                    Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, baseFov, 0.1f ); 
            }
            // This runs after the braking branch, so when accelerating and braking together the
            // boost FOV is applied second and wins. When neither is held, it eases back toward the
            // base; braking alone is left to ease toward the slow FOV.
            if ( motorcycle.isAccelerating )
            {
                // This is kinda confusing, but we'll pretend isBoosting = isAccelerating in this mode.
                if( !GameCamera.i.FirstPersonCamera)
                    Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, boostFov, 0.1f );
            }
            else if ( !motorcycle.isBraking )
            {
                if( !GameCamera.i.FirstPersonCamera)
                    Camera.main.fieldOfView = Mathf.SmoothStep(Camera.main.fieldOfView, baseFov, 0.1f );
            }
        }
    }
}
