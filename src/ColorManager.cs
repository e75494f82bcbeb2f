using UnityEngine;

public class ColorManager : MonoBehaviour
{
	public struct HSVColor
    {
		public float H;
		public float S;
		public float V;
	}

	public static HSVColor ErrorWhite;

	public static int timesChanged = 0;
	public static string valueSelected = string.Empty;

	void Awake()
    {
		ErrorWhite.H = 1f;
		ErrorWhite.S = 1f;
		ErrorWhite.V = 1f;
	}

	public static void ResetValues()
    {
		timesChanged = 0;
		valueSelected = string.Empty;
	}

	public static HSVColor newHSVColor(float h, float s, float v)
    {
		if (h < 0 || h > 1f || s < 0 || s > 1f || v < 0 || v > 1f)
        {
			Debug.LogError("NEW HSV COLOR VALUES MUST BE FLOATS BETWEEN 0 AND 1!!!");
			return ErrorWhite;
		}
		
		HSVColor HSV = new HSVColor();
			HSV.H = h;
			HSV.V = v;
			HSV.S = s;

		return HSV;
	}

	//https://en.wikipedia.org/wiki/HSL_and_HSV#HSV_to_RGB_alternative
	public static Color HSVToRGB(float H, float S, float V)
	{
		if (S == 0) //no saturation, the color is a grey
			return new Color(V,V,V);
		
		else if (V == 0) //no value, the color is black
			return new Color(0, 0, 0);
		
		else
		{
			Color rgb = new Color(0, 0, 0);
			
			float hh = H * 6;
			int i = Mathf.FloorToInt(hh);//cast to int
			
			float p = V * (1 - S);
			float q = V * (1 - S * (hh - i));
			float t = V * (1 - S * (1 - (hh -i)));
			
			switch (i + 1)
            {
				case 0:
					rgb.r = V;
					rgb.g = p;
					rgb.b = q;
					break;
				case 1:
					rgb.r = V;
					rgb.g = t;
					rgb.b = p;
					break;
				case 2:
					rgb.r = q;
					rgb.g = V;
					rgb.b = p;
					break;
				case 3:
					rgb.r = p;
					rgb.g = V;
					rgb.b = t;
					break;
				case 4:
					rgb.r = p;
					rgb.g = q;
					rgb.b = V;
					break;
				case 5:
					rgb.r = t;
					rgb.g = p;
					rgb.b = V;
					break;
                case 6:
                    rgb.r = V;
                    rgb.g = p;
                    rgb.b = q;
                    break;
                case 7:
                    rgb.r = V;
                    rgb.g = t;
                    rgb.b = p;
                    break;
            }
            
            rgb.r = Mathf.Clamp(rgb.r, 0f, 1f);
            rgb.g = Mathf.Clamp(rgb.g, 0f, 1f);
            rgb.b = Mathf.Clamp(rgb.b, 0f, 1f);
            return rgb;
		}
		
	}

	private static int randomSign = 0;
	private static float sign = 1f;

	//update the next block
	public static HSVColor randomValueFromPreviousColor(float h, float s, float v, float amount)
	{
		float H = h;
		float S = s;
		float V = v;

		//make this number between 0 and 2 (inclusive) INT
		int randomIndex = Random.Range(0, 3);

		float next = 0f;

		//if the value to be changed is not set, or has been changed too many times
		if (valueSelected == string.Empty || timesChanged > 10)
		{
			//get a number between 0 and 2 (exclusive) INT
			randomSign = Random.Range(0, 2);

			//alter the sign of the next number
			if (randomSign == 0)
				sign = 1f;
			else
				sign = -1f;

			//set the timesChanged to 0
			timesChanged = 0;

			//use rng above to set the proper value here
			if (randomIndex == 0)
			{
				next = H;
				valueSelected = "H";
			}
			else if (randomIndex == 1)
			{
				next = S;
				valueSelected = "S";
			}
			else
			{
				next = V;
				valueSelected = "V";
			}
		}
		//keep changing the value that is already selected
		else
		{
			//set the next value to be the same as the value being selected
			if (valueSelected == "H")
				next = H;
			else if (valueSelected == "S")
				next = S;
			else
				next = V;

			timesChanged++;
		}

		//increment the next number by the amount we want, and lets alter the sign of this number both ways so it changes both ways
		next = next + amount * sign;

		//if the next value is H and greater than one, set it to 1 and switch the sign
		if (valueSelected == "H")
		{
			if (next > 1)
			{
				next = 1;
				sign *= -1;
			}
			else if (next < 0)
			{
				next = 0;
				sign *= -1;
			}
		}
		else if (valueSelected == "S")
		{
			if (next > 0.9f)
			{
				next = 0.9f;
				sign *= -1;
			}
			else if (next < 0.5f)
			{
				next = 0.5f;
				sign *= -1;
			}
		}
		else //valueSelected is "V"
		{
			//larger values allow for more vibrant color transitions, but the range is kept lower so no color turns white
			if (next > 0.8f)
			{
				next = 0.8f;
				sign *= -1;
			}
			else if (next < 0.6f)
			{
				next = 0.6f;
				sign *= -1;
			}
		}

		//alter the value that was last changed
        if (valueSelected == "H")
            H = next;
		else if (valueSelected == "S")
            S = next;
		else
            V = next;

		//return the new HSV
        HSVColor color = new HSVColor();
        color.H = H;
        color.V = V;
        color.S = S;
		return color;
	}



	private static int HueSign = 1;
	private static int SaturationSign = 1;
	private static int ValueSign = 1;
	
	public static HSVColor randomColorFromPrevious(float h, float s, float v, float amount)
	{
		//initialize the return HSV we will need
		float H = 0;
		float S = 0;
		float V = 0;

        if (timesChanged > 10)
        {
            int randomIndex = Random.Range(0, 2);
            if (randomIndex == 0)
            {
                HueSign = 1;
            }
            else
            {
                HueSign = -1;
            }

            //check for all comb for low / high H values that combine with non white S/V pairs
            randomIndex = Random.Range(0, 2);
            if (randomIndex == 0)
            {
                SaturationSign = 1;
                ValueSign = 1;
            }
            else
            {
                SaturationSign = -1;
                ValueSign = -1;
            }

            

            timesChanged = 0;
        }
        else
        {
            timesChanged++;
        }

        //shift H in the current direction
        H = h + amount * 0.3f * HueSign;

        //ensure S and V are a non white colour
        S = s + amount * 0.5f * SaturationSign;
        V = v + amount * 0.5f * ValueSign;

        if (H < 0 || H > 1)
        {
            HueSign *= -1;

            H = h + amount * 0.3f * HueSign * 2;
        }
        if (S < 0.65f || S > 0.9f)
        {
            SaturationSign *= -1;
            S = s + amount * 0.5f * SaturationSign;
        }
        if (V < 0.6f || V > 0.8f)
        {
            ValueSign *= -1;
            V = v + amount * 0.5f * ValueSign;
        }

        HSVColor color = new HSVColor();
            color.H = H;
            color.S = S;
            color.V = V;
        return color;
    }
}
