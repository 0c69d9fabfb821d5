using UnityEngine;

public class Cext : CPhysicObject2D {
	/// <summary>
	/// Null until enableText adds the component; isTextEnabled relies on this reference.
	/// </summary>
	private TextMesh textMesh;

	//---

	public Cext() {
		textMesh = null;
	}

	//---

	/// <summary>
	/// Метод, разрешающий TextMesh для данного объекта.
	/// </summary>
	public void enableText() {
		// Text components live on the game object, so without one there is nothing to attach them
		// to.
		if (isGameObjectEnabled()) {
			if (!isTextEnabled()) {
				// The TextMesh is drawn through a MeshRenderer on the same object, so the renderer
				// is added first.
				getGameObject().AddComponent<MeshRenderer>();

				textMesh = getGameObject().AddComponent<TextMesh>();

			} else {
				Debugger.addError("Text already enabled, object name='"+ debugName +"'");
			}
		} else {
			Debugger.addError("Can't enable text without gameObject, object name='"+ debugName +"'");
		}
	}

	/// <summary>
	/// Метод, запрещающий TextMesh для данного объекта.
	/// </summary>
	public void disableText() {
		if (isGameObjectEnabled()) {
			if (isTextEnabled()) {
				// DestroyImmediate removes both components in the same call rather than at the end
				// of the frame.
				MonoBehaviour.DestroyImmediate(getGameObject().GetComponent<MeshRenderer>());
				MonoBehaviour.DestroyImmediate(getGameObject().GetComponent<TextMesh>());

			} else {
				Debugger.addError("Text not enabled, object name='"+ debugName +"'");
			}
		} else {
			Debugger.addError("Can't disable text without gameObject, object name='"+ debugName +"'");
		}
	}

	/// <summary>
	/// Метод, определяющий включен ли TextMesh для данного объекта.
	/// </summary>
	/// <returns><c>true</c>, если текст включен, <c>false</c> в противном случае.</returns>
	public bool isTextEnabled() {
		// Both conditions must hold; a stored TextMesh counts for nothing once the game object is
		// gone.
		return isGameObjectEnabled() && textMesh != null;
	}

	/// <summary>
	/// Метод, устанавливающий строку для текста.
	/// </summary>
	/// <param name="text">Устанавливаемый текст.</param>
	public void setText(string text) {
		if (isTextEnabled()) {
			textMesh.text = text;
		} else {
			Debugger.addError("Text not enabled, object name='"+ debugName +"'");
		}
	}

	/// <summary>
	/// Метод, устанавливающий цвет текста данного объекта.
	/// </summary>
	/// <param name="color">Цвет, который необходимо установить текстовому объекту.</param>
	public void setTextColor(Color color) {
		if (isTextEnabled()) {
			// The color is set on the renderer's material, so it applies to the whole text of this
			// object.
			textMesh.renderer.material.color = color;
		} else {
			Debugger.addError("Text not enabled, object name='"+ debugName +"'");
		}
	}

	/// <summary>
	/// Метод, устанавливающий размеры текста данного объекта.
	/// </summary>
	/// <param name="textSize">Размер текста.</param>
	public void setTextSize(int textSize) {
		textMesh.characterSize = textSize;
	}

	/// <summary>
	/// Метод, устанавливающий шрифт данного объекта.
	/// </summary>
	/// <param name="font">Шрифт.</param>
	public void setFont(Font font) {
		if (isTextEnabled()) {
			textMesh.font = font;
			// A TextMesh shows a font's glyphs only with that font's material, so the two are set
			// together.
			textMesh.renderer.material = font.material;
		} else {
			Debugger.addError("Text not enabled, object name='"+ debugName +"'");
		}
	}
}
