WindowsVoice.exe: src/assets/VoiceSmith/WindowsVoice.cs System.Speech.dll
	mcs -r:System.Web.Extensions -r:System.Speech.dll -out:$@ $<

System.Speech.dll: stubs/System.Speech.cs
	mcs -target:library -out:$@ $<

test: WindowsVoice.exe
	echo '{"action":"voices"}' | mono $< | grep '{"name":"German","culture":"de"}'
	echo '{"action":"speak","voice":"German","rate":0,"output":"a.wav","text":"Guten Tag"}' | mono $< && test -s a.wav
	echo '{"action":"speak","voice":"x","rate":0,"output":"b.wav","text":"x"}' | mono $< 2>&1 | grep -Fx 'Voice synthesis failed.'
	echo '{"action":"other"}' | mono $<; test $$? = 2
