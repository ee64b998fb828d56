/// <summary>
/// Holds an integer tagged with a NumResultType; both constructors start the tag at NONE and the
/// number at 0 or the given value.
/// </summary>
public class GameNumResult {
	private NumResultType mType;
	private int mNum;

	public GameNumResult(){
		mNum = 0;
		mType = NumResultType.NONE;
	}

	public GameNumResult(int num){
		mNum = num;
		mType = NumResultType.NONE;
	}

	public void SetNum(int num){
		mNum = num;
	}

	public int GetNum(){
		return mNum;
	}

	public void SetNumType(NumResultType type){
		mType = type;
	}

	public NumResultType GetNumType(){
		return mType;
	}
}
