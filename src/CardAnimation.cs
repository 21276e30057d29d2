using UnityEngine;
using System.Collections;

public class CardAnimation : MonoBehaviour 
{

	public Transform card;
	public Transform destiny;
	public Transform player;
	public float animationSpeed;
	public Camera targetCamera;
	public RectTransform canvasRect;
	public GameObject []  cardsImages;
	private int _contCards = 0;
	public Transform particlePosition;

	void Start ()
	{
	}
	
	void Update ()
	{
		if(Input.GetKeyUp(KeyCode.R))
		{
			StartCoroutine(AnimateCard());
		}
	}

	void OnDisable()
	{
		if ( card.gameObject.activeInHierarchy)
			card.gameObject.SetActive(false);
		StopAllCoroutines();
	}

	IEnumerator AnimateCard()
	{
		// Each run takes the next image slot; once the slots run out, or the next slot is null,
		// nothing animates.
		GameObject destinyCard = NewDestinyCard();
		if (destinyCard == null)
			yield break;
		destiny = destinyCard.transform;

		Vector2 initPoint = targetCamera.WorldToViewportPoint(player.position);
		RectTransform cardElem = card.GetComponent<RectTransform>();
		// Turns a 0–1 viewport point into an offset from the canvas centre. For example, x 0.75 on
		// an 800-wide canvas gives 0.75*800 - 400 = 200.
		cardElem.anchoredPosition = new Vector2(initPoint.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f, initPoint.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
		
		particlePosition.position = destiny.position;

		if ( !cardElem.gameObject.activeInHierarchy)
			cardElem.gameObject.SetActive(true);

		while(true)
		{
			// A destroyed destination compares equal to null, so the card is hidden instead of
			// chasing it.
			if(destiny == null )
			{
				if ( cardElem.gameObject.activeInHierarchy)
					cardElem.gameObject.SetActive(false);
				yield break;	
			}			
			// A fixed Lerp factor closes the same fraction of the gap each frame, so the card
			// slows down and may never land exactly.
			cardElem.position =  Vector3.Lerp(cardElem.position, destiny.position, animationSpeed);
			
			//Hago un floor para que el float al ser redondo me de un valor concreto (si no nunca podrá ser igual y no entrará en la condición)
			float distance = Mathf.Floor(Vector3.Distance(cardElem.position, destiny.position));
			
			// Because of the floor, any remaining distance under 2 units counts as arrival (1.9
			// floors to 1).
			if ((distance <= 1 && distance >= 0) || (cardElem.position.Equals(destiny.position)))
			{
				cardElem.gameObject.SetActive(false);
				// The destination image only appears once the card arrives.
				destiny.gameObject.SetActive(true);
				Debug.LogWarning("Animación de la carta terminada");
				yield break;
			}
			yield return null;
		}
	}

#region MÉTODOS PUBLICOS

	public void HandleAnimationCard()
	{
		StartCoroutine(AnimateCard());
	}

#endregion

	//Handles the images of the cards shown in the map
	void HandleCardImages()
	{		
		for(int i = 0; i < cardsImages.Length; i++)
		{
			if (cardsImages[i]!= null)
				cardsImages[i].SetActive(true);
		}
	}

	public void HandleCardImageForTutorial()
	{		
		// Leaves the last image hidden.
		for(int i = 0; i < cardsImages.Length - 1; i++)
		{
			if (cardsImages[i]!= null)
				cardsImages[i].SetActive(true);
		}
	}

	// Retorna un target de carta al cual animar basado en el contador
	GameObject NewDestinyCard()
	{
		// if the number of cards we have is less than the array Length and the current action is not null then handle it return the array element
		if(_contCards < cardsImages.Length && cardsImages[_contCards] != null)
		{
			// The counter only advances on success, so a null slot stops progress for good.
			_contCards++;			
			return cardsImages[_contCards-1];
		}

		return null;
	}
}
