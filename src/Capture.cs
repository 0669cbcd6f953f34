/*
 * Loads unit and enemy CSV rows from Resources, then runs a three-state cycle in OnPostRender. The
 * cycle spawns the next unit's prefab, saves the rendered screen to a numbered PNG and destroys
 * the unit, then advances the index and restarts the wait. Once unit_index passes 35 the component
 * removes itself and captures stop.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Globalization;

public class Capture : MonoBehaviour {

	// ユニットデータ
	private List<UnitData> ListUnitData = new List<UnitData>();

	// 敵データ
	private List<EnemyData> ListEnemyData = new List<EnemyData>();
	
	const float wakeUpTime = 0.2f;	//初回スクリーンキャプチャが取れるまでの待ち時間

	private float awake_time;
	
	private int unit_index = 0;

	private int screen_capture_flg = 0;

	GameObject add_unit;
	
	private void Awake()
	{
		Debug.Log ("Awake");
		//次回の待ち時間の起点
		awake_time = Time.time;

		// ユニットファイルデータCSVデータ取得
		TextAsset unit_data_file = Resources.Load ("unit_data", typeof(TextAsset)) as TextAsset;
		// Lines are normalised to "\n" before splitting, so a file saved with "\r\n" endings
		// leaves no "\r" on the last column.
		string[] unit_data_list = unit_data_file.text.Replace ("\r\n", "\n").Split ('\n');
		
		foreach (string data in unit_data_list) {
			//インスタンス生成
			UnitData _unitData = new UnitData ();
			//CSVファイルの一行をコンマ毎に分ける
			string[] unitDataValues = data.Split (',');
			_unitData.PrefabName = unitDataValues [0];
			_unitData.Name = unitDataValues [1];
			_unitData.Price = int.Parse (unitDataValues [2]);
			// Each channel is scaled down from 0–255 and boosted by 1.5, so 170 becomes 1.0 and
			// anything above 170 exceeds 1.0.
			_unitData.MenuColor = new Color (float.Parse (unitDataValues [3], CultureInfo.InvariantCulture) / 255.0f * 1.5f, float.Parse (unitDataValues [4], CultureInfo.InvariantCulture) / 255.0f * 1.5f, float.Parse (unitDataValues [5], CultureInfo.InvariantCulture) / 255.0f * 1.5f);
			_unitData.Caption = unitDataValues [6];
			//リストに追加する
			ListUnitData.Add (_unitData);
		}

		// エネミーファイルデータCSVデータ取得
		TextAsset enemy_data_file = Resources.Load ("enemy_data", typeof(TextAsset)) as TextAsset;
		string[] enemy_data_list = enemy_data_file.text.Replace ("\r\n", "\n").Split ('\n');
		
		foreach (string data in enemy_data_list) {
			//インスタンス生成
			EnemyData _enemyData = new EnemyData ();
			//CSVファイルの一行をコンマ毎に分ける
			string[] enemyDataValues = data.Split (',');
			_enemyData.PrefabName = enemyDataValues [0];
			_enemyData.Name = enemyDataValues [1];
			_enemyData.Caption = enemyDataValues [2];
			_enemyData.Prefab = Resources.Load("Prefab/Enemy/" + enemyDataValues [0]) as GameObject;

			//リストに追加する
			ListEnemyData.Add (_enemyData);
		}
	}

	void OnPostRender()
	{
		Debug.Log("OnPostRender");    

		// 生成から一定時間が経過するまでまたはフレーム更新をスキップするまではCaptureしない
		if (Time.time - awake_time > wakeUpTime) {
			if(screen_capture_flg == 0) {
				string idstr = ListUnitData [unit_index].PrefabName;
				int enemy_id;
				// A numeric PrefabName is used as an index into ListEnemyData: "3" spawns the
				// fourth enemy with friend_flg set. Any other text loads Prefab/Unit/<name>.
				if (int.TryParse (idstr, out enemy_id)) {
					add_unit = Instantiate(ListEnemyData[enemy_id].Prefab) as GameObject;
					add_unit.GetComponent<EnemyBase>().friend_flg = true;
				} else {
					add_unit = Instantiate(Resources.Load("Prefab/Unit/" + idstr)) as GameObject;
				}
				add_unit.SetActive(true);
				screen_capture_flg = 1;

			} else if(screen_capture_flg == 1) {
				// The unit was spawned during the previous render, so this frame already shows it
				// when Take reads the screen.
				Take();
				screen_capture_flg = 2;
				Destroy(add_unit);

			} else if(screen_capture_flg == 2) {
				unit_index++;
				if(unit_index > 35) {
					Destroy(this);
				} else {
					screen_capture_flg = 0;
					// Resetting the timer makes each unit wait wakeUpTime again before it is
					// spawned.
					awake_time = Time.time;
				}
			}
		}
	}

	// スクリーンキャプチャしてファイルに保存する
	protected void Take()
	{		
		Debug.Log("Take");
		Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
		// ReadPixels copies from the current render target, which in OnPostRender holds the
		// finished frame.
		tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
		tex.Apply();
		
		byte[] bytes = tex.EncodeToPNG();
		Destroy(tex);
		
		// A unit_index of 7 writes UnitCapture07.png to a relative path.
		string fileName = string.Format("UnitCapture{0:00}.png", unit_index);				
		
		File.WriteAllBytes (fileName, bytes);
		Debug.Log("画像保存");    
	}

}
