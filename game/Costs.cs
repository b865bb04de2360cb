using UnityEngine;

public class Costs {
 
	/// <summary>
	/// Indexed by item id 0 to 29, with 0 as a free template; the declared size 30 must match the
	/// entry count or this won't compile.
	/// </summary>
	public static int[] cost = new int[30] {
		0, // template
		350, // crossbow
		500, // lightning
		0, // holywater
		600,
		1000,
		500,
		2500, // 7 fireball
		1000,
		250, //9 familiar
		2400, //10 freezefield
		3000,
		2000, //12 stonefield
		5000, //13 sun	
		3000, //14	sword
		2500, //15	laser
		6000, //16	watergun
		9000, //17	mocos
		7500, //18	bazocazo
		10000, //19	arco_sonido
		7000, //20	ruedas
		6000, //21	orgullo
		12000, //22	blood
		15000, //23	llama
		15000, //24	veneno
		20000, //25	maldicion
		15000, //26	govineda
		12000, //27 escoba
		20000, //28 savonarola
		20000 //29 mejilla
		};
}
