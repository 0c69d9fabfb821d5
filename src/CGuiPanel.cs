/*
 * Animates a sprite panel that drops in from above the screen, bounces around its resting height
 * with shrinking swings, and can later fall out below the screen. An optional full-screen overlay
 * can fade to half-transparent black behind it or flash white. show starts the drop and calls
 * activate, and process advances the motion each frame. Reaching rest calls onStabilState so
 * subclasses can enable input. hide starts the fall, after which deactivate clears showed and
 * isHide returns true.
 */
using UnityEngine;

public class CGuiPanel: CQuadSprite {
    // states
    private enum E_STATE {NONE, BASE_DOWN, DOWN, UP, STABIL, END_DOWN}
    private E_STATE state;
    private float finishPositeY;
    private float amplitude;
    // alphas
    private enum E_ALPHA_STATE {NONE, SHADOW_MAX, SHADOW_MIN, WHITE_MIN}
    private E_ALPHA_STATE alphaState;
    private float alpha;
    private const float ALPHA_SPEED = 1.0f;
    private const float SHADOW_MAX_ALPHA = 0.5f;
    private const float WHITE_MAX_ALPHA = 1.0f;
    public bool enableBlack;
    public CGuiPanel() {
        state = E_STATE.NONE;
        alphaState = E_ALPHA_STATE.NONE;
    }
    public override void process() {
        base.process();
        // Example with amplitude 30 and step 10: fall to finish-30 (amplitude becomes 20), rise to
        // finish+20 (10), fall to finish-10 (0), then UP sees zero and snaps to finishPositeY. The
        // first drop uses panelVelos, the swings use panelGarmonicVelos.
        if (state == E_STATE.BASE_DOWN) {
            setPositeY(getPositeY() - ResConfig.panelVelos * Time.deltaTime);
            if(getPositeY() <= -amplitude + finishPositeY) {
                setPositeY(-amplitude + finishPositeY);
                amplitude -= ResConfig.panelDeltaAmplitude;
                if (amplitude <= 0.0f) { amplitude = 0.0f; }
                state = E_STATE.UP;
            }
        } else if(state == E_STATE.UP) {
            if(amplitude <= 0.0f) {
                setPositeY(finishPositeY);
                state = E_STATE.STABIL;
                onStabilState();
            } else {
                setPositeY(getPositeY() + ResConfig.panelGarmonicVelos * Time.deltaTime);
                if(getPositeY() >= amplitude + finishPositeY) {
                    setPositeY(amplitude + finishPositeY);
                    amplitude -= ResConfig.panelDeltaAmplitude;
                    if (amplitude <= 0.0f) { amplitude = 0.0f; }
                    state = E_STATE.DOWN;
                }
            }
        } else if(state == E_STATE.DOWN) {
            if(amplitude <= 0.0f) {
                setPositeY(finishPositeY);
                state = E_STATE.STABIL;
                onStabilState();
            } else {
                setPositeY(getPositeY() - ResConfig.panelGarmonicVelos * Time.deltaTime);
                if(getPositeY() <= -amplitude + finishPositeY) {
                    setPositeY(-amplitude + finishPositeY);
                    amplitude -= ResConfig.panelDeltaAmplitude;
                    if (amplitude <= 0.0f) { amplitude = 0.0f; }
                    state = E_STATE.UP;
                }
            }
        } else if(state == E_STATE.END_DOWN) {
            setPositeY(getPositeY() - ResConfig.panelVelos * Time.deltaTime);
            // The fall ends once the position is half the height below zero, and deactivate then
            // clears showed.
            if(getPositeY() < -getHeight() / 2.0f) { 
                setPositeY(-getHeight() / 2.0f);
                state = E_STATE.NONE;
                deactivate();
            }
        }
        // alpha maxing
        if (alphaState == E_ALPHA_STATE.SHADOW_MIN ||
            alphaState == E_ALPHA_STATE.WHITE_MIN) {

            // SHADOW_MIN fades from whatever alpha it has reached, WHITE_MIN from 1.0; at 1.0 per
            // second a full white flash lasts one second, and both end in NONE at zero.
            alpha -= ALPHA_SPEED * Time.deltaTime;
            if (alpha <= 0.0f) {
                alpha = 0.0f;
                alphaState = E_ALPHA_STATE.NONE;
            }
        } else if (alphaState == E_ALPHA_STATE.SHADOW_MAX && alpha < SHADOW_MAX_ALPHA) {
            alpha += ALPHA_SPEED * Time.deltaTime;
            if (alpha >= SHADOW_MAX_ALPHA) {
                alpha = SHADOW_MAX_ALPHA;
            }
        }
    }
    public override void draw() {
        if (alphaState == E_ALPHA_STATE.SHADOW_MIN ||
            alphaState == E_ALPHA_STATE.SHADOW_MAX) {

            // The overlay covers the whole screen and is drawn before the sprite, so the panel
            // stays on top of it.
            RenderMgr.drawFillRect(
                new Rect(0, 0, RenderMgr.getWidth(), RenderMgr.getHeight()),
                new Color(0.0f, 0.0f, 0.0f, alpha), true);
        } else if (alphaState == E_ALPHA_STATE.WHITE_MIN) {
            RenderMgr.drawFillRect(
                new Rect(0, 0, RenderMgr.getWidth(), RenderMgr.getHeight()),
                new Color(1.0f, 1.0f, 1.0f, alpha), true);
        }
        base.draw();
    }
    public void show() {
        // The rest height centers the sprite vertically; the start height puts its lower edge
        // (getMinY) at the screen's top edge.
        finishPositeY = RenderMgr.getHalfHeight() - getCenterY();
        setPosite(RenderMgr.getHalfWidth(), RenderMgr.getHeight() - getMinY());
        state = E_STATE.BASE_DOWN;
        amplitude = ResConfig.panelAmplitude;
        if (enableBlack) { doBlack(); }
        activate();
    }
    public void doBlack() {
        alphaState = E_ALPHA_STATE.SHADOW_MAX;
        alpha = 0.0f;
    }
    public void undoBlack() {
        alphaState = E_ALPHA_STATE.SHADOW_MIN;
    }
    public void hide() {
        // Movement is not restarted if the panel is already hidden, but the overlay still fades
        // out when enableBlack is set.
        if (state != E_STATE.NONE) { state = E_STATE.END_DOWN; }
        if (enableBlack) { undoBlack(); }
    }
    public void whiteFlash() {
        alpha = WHITE_MAX_ALPHA;
        alphaState = E_ALPHA_STATE.WHITE_MIN;
    }
    public void disableBack() {
        // Drops the overlay at once, with no fade.
        alphaState = E_ALPHA_STATE.NONE;
    }
    public virtual void activate() { showed = true; }
    public virtual void deactivate() { showed = false; }
    // is
    public bool isHide() { return state == E_STATE.NONE; }
    public bool isStabil() { return state == E_STATE.STABIL; }
    // handlers
    protected virtual void onStabilState() { }
}
