using System;
using System.Globalization;

/// <summary>
/// A row of a shop's cloud sheet: the ability's name and the prices of its levels, e.g.
/// "100 250 500" (spaces or semicolons between them).
/// </summary>
[Serializable]
public class UpgradableCloudData {
	public string name;
	public string prices;

	public int[] Prices() {
		if (string.IsNullOrEmpty(prices))
			return new int[0];
		string[] parts = prices.Split(new char[] { ' ', ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
			result[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		return result;
	}
}
