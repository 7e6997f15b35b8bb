/*
 * On Start, hands each configured clip name and its per-clip channel cap to BMSoundHelper,
 * skipping entries whose cap is negative; the sounds array must be non-null.
 */
using UnityEngine;
using System;
using PriveLio.Extension;
using DWUtil;
using DWUtil.Logic;

public class SoundMaxChannel : SingletonMonoBehaviour<SoundMaxChannel> 
{
	//NOTE :: 음원별 동시 출력이 가능한 최대 갯수
	public SoundChannel[] sounds;
	
	[Serializable]
	public class SoundChannel {
		public string soundName = "aaaa";
		public int maxChannel = 999;

		public SoundChannel(string _soundName, int _maxChannel) {
			soundName = _soundName;
			maxChannel = _maxChannel;
		}
	}
	
	void Start()
	{
		for(int i = 0; i < sounds.Length; i++) {
			if(sounds[i].maxChannel >= 0) {
				BMSoundHelper.SetMaxChannelForClip( sounds[i].soundName, sounds[i].maxChannel ); 
			}
		}
	}
}
