/*
 * Places credit packets along the tunnel, each a diamond grid or hexagonal rings of credits.
 * SetParameters draws counts and sizes once per ApplyPattern call. The first packet uses the given
 * angle and later ones a random angle. Distance moves on after each packet by a Gaussian draw, but
 * the returned length is the packet count times the drawn space, whatever the draws were.
 */
using UnityEngine;


public class PatternCredit_Packet : Pattern
{
	public enum PacketType
	{
		Diamond,
		Circle
	};

	public PacketType type;

	public float spaceMin;
	public float spaceMax;

	public float packetLengthMin;
	public float packetLengthMax;

	public float packetWidthMin;
	public float packetWidthMax;

	public int nbCreditsMin;
	public int nbCreditsMax;

	public int nbPacketsMin;
	public int nbPacketsMax;

	public CreditBonusManager.CreditType type1;
	public CreditBonusManager.CreditType type2;
	public CreditBonusManager.CreditType type3;

	// Actual values
	float actualSpace;
	float actualPacketLength;
	float actualPacketWidth;
	int actualNbCredits;
	int actualNbPackets;
	float actualLength;

	void SetParameters()
	{
		actualSpace = Randomizer.RandomFloat(spaceMin, spaceMax);
		actualPacketLength = Randomizer.RandomFloat(packetLengthMin, packetLengthMax);
		actualPacketWidth = Randomizer.RandomFloat(packetWidthMin, packetWidthMax);
		actualNbCredits = Randomizer.RandomInt(nbCreditsMin, nbCreditsMax);
		actualNbPackets = Randomizer.RandomInt(nbPacketsMin, nbPacketsMax);
		actualLength = actualNbPackets * actualSpace;
	}

	public override float ApplyPattern(float distance, float angularPosition)
	{
		SetParameters();

		float currentDistance;
		float currentAngularPosition;

		for (int p = 0; p < actualNbPackets; p++)
		{
			if (p!=0)
				angularPosition = Randomizer.RandomFloat(0f, 360f);

			if (type == PacketType.Diamond)
			{
				// Grid side is the rounded square root, so 10 credits give a 3x3 grid of 9.
				int nbSize = Mathf.RoundToInt(Mathf.Sqrt(actualNbCredits));
				float step = 1f / nbSize;

				for (int i = 0; i < nbSize; i++)
				{
					for (int j = 0; j < nbSize; j++)
					{
						// The grid is turned 45 degrees: i and j each move half a step along and
						// across, so with 9 credits cell (2,0) sits a third of the width across
						// and a third of the length ahead.
						currentAngularPosition = (i * 0.5f - j * 0.5f) * actualPacketWidth * step;
						currentDistance = (i * 0.5f + j * 0.5f) * actualPacketLength * step;

						CreditBonusManager.CreditType currentType = type1;

						// The four grid corners use type2.
						if (i == 0 || i == nbSize - 1)
						{
							if (j == 0 || j == nbSize - 1)
							{
								currentType = type2;
							}
						}

						if (nbSize % 2 == 1 && i == nbSize / 2 && j == nbSize / 2)
						{
							currentType = type3;
						}

						// An even grid has no middle cell, so the two cells beside the centre take
						// type3, e.g. (2,1) and (1,2) in a 4x4 grid.
						if (nbSize % 2 == 0)
						{
							if ((i == nbSize / 2 && j == nbSize / 2 - 1) || (i == nbSize / 2 - 1 && j == nbSize / 2))
							{
								currentType = type3;
							}
						}

						CreditBonusManager.singleton.CreateBonusAt(distance + currentDistance, angularPosition + currentAngularPosition, currentType);
					}
				}
			}
			else if (type == PacketType.Circle)
			{
				// Get the number of circle layers
				int nbLayers = 1;
				int sum = 1;

				// Finds the largest ring count whose hexagonal total 3n(n+1)+1 fits the credits: 7
				// credits end the loop with nbLayers 3, which is cut back to 2, placing the centre
				// plus six.
				while (sum <= actualNbCredits)
				{
					sum = nbLayers * (nbLayers + 1) * 3 + 1;
					nbLayers++;
				}

				if (nbLayers > 1)
					nbLayers--;

				float centerDistance = distance + actualPacketLength * 0.5f;

				// Create center
				CreditBonusManager.singleton.CreateBonusAt(centerDistance, angularPosition, type3);

				// Add a little angular position offset
				float angularOffset = Randomizer.RandomFloat(0f, Mathf.PI);

				// Fill the circle
				for (int i = 0; i < nbLayers; i++)
				{
					// Scale grows with layer index, in even steps from the centre (layer 0), so the
					// outermost layer reaches half the packet length and width.
					float currentScale = (float)i / (nbLayers - 1);
					for (int j = 0; j < 6 * i; j++)
					{
						// Ring i holds 6i credits spaced evenly round the circle, turned by a half
						// turn plus the random offset.
						float jInRad = (2f * Mathf.PI) / i / 6f * j + Mathf.PI + angularOffset;

						float sinJ = Mathf.Sin(jInRad);
						float cosJ = Mathf.Cos(jInRad);

						// Define the type
						CreditBonusManager.CreditType currentType = type1;

						// j % i == 0 marks the six corner points of the outer ring.
						if (i == nbLayers - 1 && j % i == 0)
						{
							currentType = type2;
						}

						CreditBonusManager.singleton.CreateBonusAt(centerDistance + sinJ * actualPacketLength * 0.5f*currentScale, angularPosition + cosJ * actualPacketWidth * 0.5f*currentScale, currentType);
					}
				}
			}

			distance += Randomizer.GaussianPositiveFloat(actualPacketLength, actualSpace - actualPacketLength);
		}

		return actualLength;
	}
}
